/*
 * Runs the main MDI window of an OPC DA client that connects to one fixed local server URL, opens
 * table windows that read items by data callback, synchronous read or asynchronous read, and keeps
 * a status bar up to date. The constructor reads the XML configuration, translates the menus and
 * connects. The first status-timer tick then reads a binary settings file and rebuilds the tables
 * saved there. The connection is held in m_server, which is null whenever no connection is open,
 * and every menu handler that opens a table checks it for null first. The timer fetches server
 * status through an asynchronous delegate and shows the last result or the last error.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

using Opc;
using Opc.Da;
using Opc.Dx;


using TordeVel;


namespace TalneTo
{
//============================================================================

	/// <summary>
	/// The main form for the client application.
	/// </summary>
	public partial class PELRAVELOpcClientMain : System.Windows.Forms.Form
	{
		#region Constructors, Destructor, Initialization
      	
		/// <summary>
		/// Control fields built and wired by InitializeComponent; the constructor and
		/// ChangeTextInMainMenu must only touch them after InitializeComponent has run.
		/// </summary>
		private System.Windows.Forms.ImageList ToolBarImageList;
		private System.Windows.Forms.ToolBar ToolBar;
		private System.Windows.Forms.ToolBarButton SaveBTN;
		private System.Windows.Forms.ToolBarButton SeparatorT1;
		private System.Windows.Forms.ToolBarButton DisconnectBTN;
		private System.Windows.Forms.ToolBarButton ViewStatusBTN;
		private System.Windows.Forms.ToolBarButton SeparatorT2;
		private System.Windows.Forms.ToolBarButton AboutBTN;
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem FileMI;
		private System.Windows.Forms.MenuItem SaveMI;
		private System.Windows.Forms.MenuItem ExitMI;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem OutputMI;
		private System.Windows.Forms.MenuItem OptionMI;
		private System.Windows.Forms.Timer statusTimer;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel InfoPN;
		private System.Windows.Forms.StatusBarPanel statePN;
		private System.Windows.Forms.StatusBarPanel timePN;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.StatusBarPanel ErrorPN;
		private System.Windows.Forms.StatusBarPanel MessagePN;
		private System.Windows.Forms.MenuItem WindowsMI;
		private System.Windows.Forms.MenuItem HelpMI;
		private System.Windows.Forms.MenuItem HelpContentMI;
		private System.Windows.Forms.MenuItem HelpIndexMI;
		private System.Windows.Forms.MenuItem HelpSearchMI;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem AboutMI;
		private System.Windows.Forms.MenuItem InputMI;
		private System.Windows.Forms.MenuItem WriteMI;
		private System.Windows.Forms.MenuItem WindowListMI;
		private System.Windows.Forms.MenuItem WindowsVertMI;
		private System.Windows.Forms.MenuItem WindowsHorMI;
		private System.Windows.Forms.MenuItem WindowsCascadeMI;
		private System.Windows.Forms.MenuItem WindowsIconsMI;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem WindowsCloseAllMI;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem SyncTablediaMI;
		private System.Windows.Forms.MenuItem AsyncTablediaMI;
		private System.Windows.Forms.MenuItem CallbackTablediaMI;
		private System.Windows.Forms.ToolBarButton ConnectBTN;
		/// <summary>
		/// Container that owns the image list, main menu, status timer and tray icon, so Dispose
		/// can release them all at once.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Builds the form in a fixed order: controls first, then configuration, then the locale
		/// taken from it, then translation, then the connection attempt. Restoring saved tables is
		/// left to the first timer tick, because the WinForms timer only ticks once Application.Run
		/// pumps messages, which is after this constructor returns.
		/// </summary>
		public PELRAVELOpcClientMain()
		{
			InitializeComponent();
			// Tells statusTimer_Tick that LoadSettings has not yet run; the first tick runs it and
			// sets this flag to true.
			bInitDone = false;
			ReadCurrentConf();
			// If the XML file could not be read, ReadCurrentConf has put the field default "de"
			// into DefaultLocale, so the culture stays "de".
			m_CultureString = m_cnfConfig.DefaultLocale;
			// The Options menu, which holds only the debug table entry, is shown only when the
			// configured DebugOutputMode is above zero.
			if (m_cnfConfig.DebugOutputMode>0) OptionMI.Visible = true;
			else OptionMI.Visible = false;

			// res is needed by ChangeTextInMainMenu, SicherheitsAbfrage and the connect error
			// message below, so it must exist before any of them.
			res = new PELRAVELResources(m_CultureString);
			// Translate Main-Window			
			res.ChangeTextInForm(this);
			ChangeTextInMainMenu(res);
			// Connect and Disconnect are kept mutually exclusive: after a failed connect only
			// Connect is enabled, after success only Disconnect.
			bool rc = OpenServerConnection();
			if (rc == false )
			{
				DisconnectBTN.Enabled=false;
				ConnectBTN.Enabled = true;
                MessageBox.Show(res.GetString("MSG_CONNECTPROBLEM"), res.GetString("MSG_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				DisconnectBTN.Enabled=true;
				ConnectBTN.Enabled = false;
			}
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true on an explicit Dispose call; only then are the managed components
			// released, while base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Replaces every main-menu caption with the string for the current culture; the keys match
		/// the field names except the three help entries, which use the "Hlp" prefix.
		/// </summary>
		private  void ChangeTextInMainMenu( PELRAVELResources r)
		{
			FileMI.Text = r.GetString("FileMI");
			HelpMI.Text = r.GetString("HelpMI");
			ExitMI.Text = r.GetString("ExitMI");
			AboutMI.Text = r.GetString("AboutMI");
			OutputMI.Text = r.GetString("OutputMI");
			CallbackTablediaMI.Text = r.GetString("CallbackTablediaMI");
			SyncTablediaMI.Text = r.GetString("SyncTablediaMI");
			AsyncTablediaMI.Text = r.GetString("AsyncTablediaMI");
			InputMI.Text = r.GetString("InputMI");
			WriteMI.Text = r.GetString("WriteMI");
			OptionMI.Text = r.GetString("OptionMI");
			DebugInfoMI.Text = r.GetString("DebugInfoMI");
			WindowListMI.Text = r.GetString("WindowListMI");
			WindowsCascadeMI.Text = r.GetString("WindowsCascadeMI");
			WindowsCloseAllMI.Text = r.GetString("WindowsCloseAllMI");
			WindowsHorMI.Text = r.GetString("WindowsHorMI");
			WindowsIconsMI.Text = r.GetString("WindowsIconsMI");
			WindowsMI.Text = r.GetString("WindowsMI");
			WindowsVertMI.Text = r.GetString("WindowsVertMI");
			HelpContentMI.Text = r.GetString("HlpContentMI");
			HelpIndexMI.Text = r.GetString("HlpIndexMI");
			HelpSearchMI.Text = r.GetString("HlpSearchMI");
			SaveMI.Text = r.GetString("SaveMI");
		}
		#endregion Constructors, Destructor, Initialization
        
		#region Main, OnExit   

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
        [STAThread]
        static void Main() 
		{
			// Any exception from the constructor, including a failed resource or config load, or
			// from the message loop ends up in the catch below and ends the program after a
			// message.
			try
			{					
				// check for suffient privileges to access implementations implementated
				// as an unmanaged code (like the COM-based OPC DA servers).
				SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
					
				// A missing unmanaged-code permission only produces a warning; the form is still
				// created and run.
				if (!SecurityManager.IsGranted(permission))
				{
					string message = "";
					message += "This application requires permission to access unmanaged code ";
					message += "in order to connect to COM-DA servers directly.\r\n\r\n";
					message += "Connections to XML-DA servers will not be affected.";

					MessageBox.Show(message, "OPC .NET API Sample Data Access Client");
				}

				Application.Run(new PELRAVELOpcClientMain());
			}
			catch (System.Exception e)
			{
				MessageBox.Show(
					"An unexpected exception occurred. Application exiting.\r\n\r\n" + e.Message, 
					"OPC .NET API Sample Data Access Client");
			}   
		}
		#endregion Main, OnExit

		#region Private Members

		/// <summary>
		/// Set by OpenServerConnection and the Connect button; LoadSettings rebuilds saved tables
		/// only while it is true.
		/// </summary>
		private bool m_Connected = false;
		/// <summary>
		/// Fixed opcda URL on localhost used by every connect through OpenServerConnection.
		/// </summary>
		private Opc.URL m_URL = new Opc.URL("opcda://localhost/PELRAVEL.MSIOPCServerW/{46f7c7e1-bc9d-48fb-a586-d1927786fa46}");
		private PELRAVELResources res;
		/// <summary>
		/// Locale used by ReadCurrentConf's default branch, by the resources and by every dialog
		/// and table window that is opened.
		/// </summary>
		private string m_CultureString = "de";
		/// <summary>
		/// Reader for the XML connect configuration; ReadCurrentConf fills m_cnfConfig through it.
		/// </summary>
		private ProgramConfig m_cnf;
		private CONFIGSERVER m_cnfConfig = new CONFIGSERVER();
		private System.Windows.Forms.MenuItem DebugInfoMI;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem ShowMI;
		private System.Windows.Forms.MenuItem menuItem3;
		/// <summary>
		/// When true, FormClosing returns at once without asking and without closing the tables or
		/// disconnecting.
		/// </summary>
		private bool bDoClose = false;
		/// <summary>
		/// Last server status fetched by OnGetStatus; it is null until the first asynchronous call
		/// completes, and until then the timer leaves the info panels as they are.
		/// </summary>
		private Opc.Da.ServerStatus status;
		/// <summary>
		/// Error text from the last failed status call; the next tick shows it once instead of the
		/// status and then clears it.
		/// </summary>
		private string LastExceptionText;
		private bool bInitDone;
		/// <summary>
		/// Proxy restored from the settings file and passed to every Connect call; it stays null
		/// when no proxy was stored.
		/// </summary>
		private WebProxy m_proxy;
		private Opc.Da.Server m_server;
		/// <summary>
		/// File name of the server configuration: set by OnSave to the server name plus ".config"
		/// and used as the default and chosen path in OnLoad.
		/// </summary>
		private string m_configFile;
		/// <summary>
		/// Deadband and interval the user chose last; they preload the item-selection dialog and
		/// are written back only after a non-empty selection.
		/// </summary>
		private float m_LastDeadBand;
		private Opc.Da.Server m_target;
		private Opc.Dx.DXConnection[] m_connections;
		/// <summary>
		/// Start of the tick count, so the first timer tick sees a huge elapsed time and requests
		/// the status at once.
		/// </summary>
		DateTime m_lastUpdate = new DateTime(0);
		/// <summary>
		/// Default refresh interval in milliseconds, offered in the selection dialog until the user
		/// picks another.
		/// </summary>
		int m_LastIntv = 5000;

		#endregion

		#region Protected Members

		/// <summary>
		/// Settings file in the program's startup folder, unlike the server configuration files,
		/// whose relative names resolve against the current directory.
		/// </summary>
		private string ConfigFilePath
		{
			get { return Application.StartupPath + @"\PELRAVELOpcClient.config"; }
		}

		/// <summary>
		/// Settings object written whole by SaveSettings with BinaryFormatter; LoadSettings reads
		/// back the proxy and the table parameters from it.
		/// </summary>
		[Serializable]
		public class UserAppData
		{
			public Opc.URL KnownUrls;
			public int SelectedURL = -1;
			public string ProxyServer;
			public int height = 568;
			public int width = 1000;
			public string LastUseServer;
			/// <summary>
			/// One entry per open TableDia, as collected by GetAllOpenDiagramParameters; null when
			/// no such window was open.
			/// </summary>
			public DIAINFO[] DiaParameter;
		}

		/// <summary>
		/// Pair of a target server and its DX connections, written and read as one object to the
		/// server name plus ".dxconfig".
		/// </summary>
		[Serializable]
		public class DXConfiguration
		{
			public Opc.Da.Server Target;
			public Opc.Dx.DXConnection[] DXConnections;
		}
		
		/// <summary>
		/// Shows the diablog that describes the program.
		/// </summary>
		private void OnAbout()
		{
			AboutDlg dlg = new AboutDlg(Application.ProductName, "Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), true) , m_CultureString);
			dlg.ShowDialog();
		}

		#region Connect, Disconnect

		/// <summary>
		/// Connect to OPCServerPELRAVEL
		/// </summary>
		private bool OpenServerConnection()
		{
			// A new server object for m_URL is created on every call, so reconnecting after a
			// disconnect starts from a fresh object rather than the disposed one.
			m_server = (Opc.Da.Server)TordeVel.Factory.GetServerForURL(m_URL);
			m_Connected = OnConnect();
			if (m_Connected == true )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Connect to the server.
		/// </summary>
		public bool OnConnect()
		{
			// The wait cursor is reset on both exits, the success path and the catch.
			Cursor = Cursors.WaitCursor;
			NetworkCredential credentials;
			try
			{
				// Loop: the first attempt uses no credentials; after each failure the error is
				// shown and the credentials dialog is opened with the last entry. The loop ends
				// after a successful Connect or when the dialog yields null; the calls after it
				// run in both cases, and any exception they throw lands in the outer catch.
				credentials = null;
				do
				{
					try
					{
						m_server.Connect(new ConnectData(credentials, m_proxy));
						break;
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message);						
					}

					credentials = new NetworkCredentialsDlg().ShowDialog(credentials);
				}
				while (credentials != null);
			
				// Asks the server to return all result fields, and registers for shutdown notices
				// so Server_ServerShutdown can drop the connection.
				m_server.SetResultFilters((int)ResultFilter.All);

				m_server.ServerShutdown += new ServerShutdownEventHandler(Server_ServerShutdown);
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message);
				// Clears both the complex type cache's server and m_server, so the rest of the
				// form sees the same no-connection state as after OnDisconnect.
				Opc.Cpx.ComplexTypeCache.Server = m_server = null;
				Cursor = Cursors.Default;
				return false;
			}

			Cursor = Cursors.Default;
			return true;
		}
		
		/// <summary>
		/// Disconnect to the server.
		/// </summary>
		private void Server_ServerShutdown(string reason)
		{
			// The shutdown event can arrive on a thread other than the UI thread; in that case the
			// call is queued to the UI thread with BeginInvoke and this invocation returns, so the
			// message box and disconnect always run on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new ServerShutdownEventHandler(Server_ServerShutdown), new object[]{reason});
				return;
			}

			MessageBox.Show(reason, "Server Shutdown");
			OnDisconnect();
		}

		/// <summary>
		/// Disconnect to the server.
		/// </summary>
		public void OnDisconnect()
		{
			// Does nothing when already disconnected. An exception from Disconnect is ignored so
			// that Dispose and the reset of both references always run.
			if (m_server != null)
			{
				try { m_server.Disconnect(); } catch {}
				m_server.Dispose();
				Opc.Cpx.ComplexTypeCache.Server = m_server = null;
			}
		}
		
		#endregion

		#region Save, Load Configuration

		/// <summary>
		/// Save the subscriptions to a file.
		/// </summary>
		private void OnSave()
		{
			Stream stream = null;
			// Answering No in the confirmation prompt leaves both the settings file and the server
			// configuration untouched.
			if (SicherheitsAbfrage("MSG_SAVECONFIG")==DialogResult.No) return;
			try
			{

				// The user settings are written before the connection check, so they are saved
				// even when no server is connected and the NotConnectedException below is shown as
				// a message.
				SaveSettings();

				Cursor = Cursors.WaitCursor;
				
				if (m_server == null) throw new NotConnectedException();
				
				// The subscriptions are cancelled on a clone, so the live connection keeps its
				// subscriptions while the written file holds none.
				Opc.Da.Server configuration = (Opc.Da.Server)m_server.Clone();
                
				// remove subscriptions from the configuraiton.
				foreach (Opc.Da.Subscription subscription in configuration.Subscriptions)
				{
					configuration.CancelSubscription(subscription);
				}

				// write the configuration file.
				m_configFile = m_server.Name + ".config"; 						
				stream = new FileStream(m_configFile, FileMode.Create, FileAccess.Write, FileShare.None);
				
				BinaryFormatter formatter = new BinaryFormatter();
				
				formatter.Serialize(stream, configuration);
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message);
			}
			finally
			{
				// Runs after success or failure, so the file handle is closed and the cursor
				// restored in every case.
				if (stream != null)	stream.Close();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Writes proxy, window size, server name and URL and the parameters of all open TableDia
		/// windows into ConfigFilePath, replacing the old file. Failures are only written to the
		/// console, so a save from OnSave is not reported to the user.
		/// </summary>
		private void SaveSettings()
		{
			Stream stream = null;
			try
			{
				Cursor = Cursors.WaitCursor;

				// write the configuration file.
				stream = new FileStream(ConfigFilePath, FileMode.Create, FileAccess.Write, FileShare.None);

				UserAppData userData = new UserAppData();

				// Server name and URL are only stored while connected; otherwise those fields stay
				// null in the file.
				if (m_proxy != null) userData.ProxyServer = m_proxy.Address.ToString(); ;
				userData.height = this.Size.Height;
				userData.width = this.Size.Width;
				if (m_server != null) userData.LastUseServer = m_server.Name;
				if (m_server != null) userData.KnownUrls = m_server.Url;
				userData.DiaParameter = GetAllOpenDiagramParameters();
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, userData);
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
			finally
			{
				if (stream != null)	stream.Close();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Reads ConfigFilePath and recreates the saved tables; run once from the first timer tick.
		/// A missing or unreadable file is silently ignored, leaving the proxy and the tables as
		/// they are.
		/// </summary>
		private void LoadSettings()
		{
			Stream stream = null;
			DIAINFO[] diaParamArray = null;
			try
			{
				Cursor = Cursors.WaitCursor;

				// read the configuration file.
				stream = new FileStream(ConfigFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

				BinaryFormatter formatter = new BinaryFormatter();

				UserAppData userData = (UserAppData)formatter.Deserialize(stream);
				if (userData != null)
				{
					// The proxy is set here, after the constructor has already connected, so it
					// only takes effect on later connects.
					if (userData.ProxyServer != null) m_proxy = new WebProxy(userData.ProxyServer);
					diaParamArray = userData.DiaParameter;
				}
			}
			catch 
			{
			}
			finally
			{
				if (stream != null)	stream.Close();
				Cursor = Cursors.Default;
			}
			try
			{
				// Tables are only rebuilt when the constructor's connect succeeded; the windows
				// are tiled when at least one was created, and any error during rebuild is
				// ignored.
				if (m_Connected == true )
				{
					if (diaParamArray != null  && MakeDiagramsFromParameter(diaParamArray) > 0) 
						LayoutMdi(MdiLayout.TileHorizontal);
				}
			}
			catch 
			{

			}
		}

		/// <summary>
		/// Loads the subscriptions from a file.
		/// </summary>
		/// <param name="prompt">If true displays an open file dialog.</param>
		/// <param name="url">The URL for a remote server. If null the to the server to the configuration.</param>
		/// <returns></returns>
		private bool OnLoad(bool prompt, Opc.URL url)
		{
			// Replaces the current connection with a server object deserialized from m_configFile,
			// optionally pointing it to another URL, then reconnects and loads the matching DX
			// configuration. It returns true once the file was read, whatever OnConnect returns;
			// errors are shown only when the user was prompted.
			Stream stream = null;

			try
			{
				Cursor = Cursors.WaitCursor;

				// prompt the user for the location of the configuration file.
				if (prompt)
				{	
					OpenFileDialog openFile = new OpenFileDialog();
				
					openFile.CheckFileExists    = true;
					openFile.CheckPathExists    = true;
					openFile.DefaultExt         = ".config";
					openFile.Filter             = "Config Files (*.config)|*.config|All Files (*.*)|*.*";
					openFile.Multiselect        = false;
					openFile.ValidateNames      = true;
					openFile.Title              = "Open Server Configuration File";
					openFile.FileName           = m_configFile;
				
					// Cancelling the file dialog returns false before OnDisconnect, so the current
					// connection stays open.
					if (openFile.ShowDialog() != DialogResult.OK) return false;
					m_configFile = openFile.FileName;
				}

				// The old connection is closed before the file is opened, so a missing file leaves
				// the client disconnected.
				OnDisconnect();

				// open the configuration file.
				stream = new FileStream(m_configFile, FileMode.Open, FileAccess.Read, FileShare.Read);

				BinaryFormatter formatter = new BinaryFormatter();

				// The deserialized server becomes both m_server and the complex type cache's
				// server, as in OnConnect's error path and OnDisconnect.
				Opc.Cpx.ComplexTypeCache.Server = m_server = (Opc.Da.Server)formatter.Deserialize(stream);

				if (url != null) m_server.Url = url; 

				OnConnect();			
				
				LoadDXConfiguration();

				return true;
			}
			catch (Exception e)
			{
				//Wenn Zugriff auf RemoteServer erfolgt, die wirs aber nicht 
				//interessiert
				if (prompt) MessageBox.Show(e.Message);				
				return false;
			}
			finally
			{
				if (stream != null)	stream.Close();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Writes m_target and m_connections to the server name plus ".dxconfig"; m_server must be
		/// set, and any failure, including a null m_server, is ignored.
		/// </summary>
		private void SaveDXConfiguration()
		{
			Stream stream = null;
			try
			{
				Cursor = Cursors.WaitCursor;

				string cfgName = m_server.Name + ".dxconfig"; 
				// open the configuration file.
				stream = new FileStream(cfgName, FileMode.Create, FileAccess.Write, FileShare.None);

				DXConfiguration configuration = new DXConfiguration();
				configuration.Target = m_target;
				configuration.DXConnections = m_connections;

				BinaryFormatter formatter = new BinaryFormatter();

				formatter.Serialize(stream, configuration);
			}
			catch
			{
			}
			finally
			{
				if (stream != null)	stream.Close();
				Cursor = Cursors.Default;
			}
		}
		
		/// <summary>
		/// Reads the DX file for the current server, connects its target and, only when that
		/// connect succeeds, stores target and connections. Returns false on any exception, such as
		/// a missing file.
		/// </summary>
		private bool LoadDXConfiguration()
		{
			Stream stream = null;

			try
			{
				Cursor = Cursors.WaitCursor;
				string cfgName = m_server.Name + ".dxconfig"; 
				// open the configuration file.
				stream = new FileStream(cfgName, FileMode.Open, FileAccess.Read, FileShare.Read);

				BinaryFormatter formatter = new BinaryFormatter();

				DXConfiguration conf = (DXConfiguration)formatter.Deserialize(stream);

				if (conf != null)
				{
					conf.Target.Connect();
					m_target = conf.Target;
					m_connections = conf.DXConnections;
				}
				return true;
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				if (stream != null)	stream.Close();
				Cursor = Cursors.Default;
			}
		}
		#endregion

		#region MainMenu Events
		
        /// <summary>
		/// Brings up the about dialog.
		/// </summary>
		private void AboutMI_Click(object sender, System.EventArgs e)
		{		
			OnAbout();
		}

		private void SaveMI_Click(object sender, System.EventArgs e)
		{
			OnSave();
		}

		private void ExitMI_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region Toolbar Events
		
		/// <summary>
		/// Each button is tested in its own if, so exactly the branch for the clicked button runs.
		/// </summary>
		private void ToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button == SaveBTN) OnSave();
			if (e.Button == DisconnectBTN) 
			{
				// Disconnecting needs a Yes in the confirmation prompt; the buttons are switched
				// only after OnDisconnect.
				if (SicherheitsAbfrage("MSG_DISCONNECT")==DialogResult.No) return;
				this.OnDisconnect();
				ConnectBTN.Enabled = true;
				DisconnectBTN.Enabled = false;
			}
			if (e.Button == ConnectBTN)
			{
				// On failure the buttons are left unchanged, so Connect stays enabled for another
				// attempt.
				m_Connected = OpenServerConnection();
				if (m_Connected == true )
				{
					DisconnectBTN.Enabled=true;
					ConnectBTN.Enabled = false;
				}
				
			}
			if (e.Button == ViewStatusBTN) ViewStatusMI_Click(sender, e);
			if (e.Button == AboutBTN) OnAbout();
		}

		#endregion

		#region Status Timer Event

		/// <summary>
		/// Runs every 1000 ms on the UI thread. The timer is stopped for the whole handler, so a
		/// slow step such as LoadSettings, which can sleep between tables, does not cause
		/// overlapping ticks.
		/// </summary>
		private void statusTimer_Tick(object sender, System.EventArgs e)
		{
			long elapsedTicks = 0;

			statusTimer.Enabled = false; //begin timer event

			try
			{
				// First tick only: loads the saved settings and tables, then marks initialisation
				// as done even if loading failed.
				if (bInitDone == false)
				{
					LoadSettings();		
				}
				bInitDone = true;

				if (m_server != null)
				{
					if (status != null)
					{
						InfoPN.Text = status.VendorInfo;

						// When no status call has failed, shows the status text, or the server
						// state when that text is null, followed by the server time; otherwise the
						// error is shown once and cleared.
						if ((LastExceptionText == null) || (LastExceptionText.Trim() == ""))
							statePN.Text = ((status.StatusInfo == null)?status.ServerState.ToString():status.StatusInfo) + "  " + status.CurrentTime.ToString();
						else
						{
							statePN.Text = LastExceptionText;
							LastExceptionText = "";
						}
					}

					// DateTime ticks are 100 ns, so 100000000 ticks is 10 seconds: a new status
					// request starts at most every 10 seconds. Example: last update at 12:00:00
					// and now 12:00:07 gives 70000000 ticks, so no request yet.
					elapsedTicks = DateTime.Now.Ticks - m_lastUpdate.Ticks;
					if (elapsedTicks >= 100000000)
					{
						// m_lastUpdate is set before the call starts, so the next ticks wait 10
						// seconds even while this request is still running.
						m_lastUpdate = DateTime.Now;
						// The delegate is passed as its own state so OnGetStatus can call
						// EndInvoke on it.
						GetStatusAsyncDelegate asyncDelegateGetStatus = new GetStatusAsyncDelegate(m_server.GetStatus);
						asyncDelegateGetStatus.BeginInvoke(new AsyncCallback(OnGetStatus), asyncDelegateGetStatus);
					}
				}
				else 
				{
					InfoPN.Text = "";
					// With no server the info panel is cleared and the state panel shows a fixed
					// German text for "no server".
					statePN.Text = "Kein Server";
				}
			}
			catch (Exception ex)
			{
				string ErrText = ex.Message;
				statePN.Text = ErrText;
			}

			// The clock panel is updated on every tick, also after an error.
			timePN.Text = DateTime.Now.ToString();

			statusTimer.Enabled = true; //end timer event
		}

		/// <summary>
		/// Completion callback of the status request, run outside the UI thread; it only stores the
		/// status or the error text, which the next tick shows.
		/// </summary>
		private void OnGetStatus(IAsyncResult result)
		{
			try
			{
				GetStatusAsyncDelegate asyncDelegateGetStatus = (GetStatusAsyncDelegate)result.AsyncState;
				status = asyncDelegateGetStatus.EndInvoke(result);
				m_lastUpdate = DateTime.Now;
			}
			catch (Exception ex)
			{
				LastExceptionText = ex.Message;
			}
		}

		#endregion
		#region Dynamic Data Collection
		
		/// <summary>
		/// Shown only while connected; clicking without a connection does nothing.
		/// </summary>
		private void ViewStatusMI_Click(object sender, System.EventArgs e)
		{
			if (m_server != null)
			{
				new ServerStatusDlg(m_CultureString).ShowDialog(m_server);		
			}
		}
		/// <summary>
		/// Creates an active subscription with a new GUID as client handle. The deadband is only
		/// set when it lies in (0, 100]; example: 0.5 is applied, while the -1.0 passed for
		/// asynchronous and debug tables and the 0.0 default leave the server's default.
		/// </summary>
		private Opc.Da.Subscription CreateSubscription(int intv, float fDeadBand, string szName)
		{
			// modify the subscription state.
			Opc.Da.SubscriptionState state = new Opc.Da.SubscriptionState();

			state.Name       = szName;
			state.ClientHandle = Guid.NewGuid().ToString();
			state.Active     = true;
			state.UpdateRate = intv;

			if (fDeadBand > 0.0 && fDeadBand <= 100)
			{
				state.Deadband = fDeadBand;
			}

			return (Opc.Da.Subscription)m_server.CreateSubscription(state);
		}
		
		/// <summary>
		/// Flattens all selection lists into one item array and adds it to the subscription. The
		/// array size is the total entry count, for example lists of 3 and 2 entries give 5 slots.
		/// </summary>
		private bool AddItemsToSubscription(Opc.Da.Subscription subscription, ArrayList[] selectedItems)
		{
			//Anzahl der Items in der Liste bestimmen
			int ItemCt = 0;
			for (int i = 0; i < selectedItems.Length; i++) 
			{
				ItemCt = ItemCt + selectedItems[i].Count;
			}
			Opc.Da.Item[] items = new Opc.Da.Item[ItemCt];

			int ii = 0;
			int z = 0;
			for (; ii < selectedItems.Length; ii++) 
			{
				for (int jj = 0; jj < selectedItems[ii].Count; jj++) 
				{
					items[z] = new Opc.Da.Item();
					// Only entries whose runtime type is exactly ItemIdentifier fill a slot and
					// move z on; each gets a new GUID as client handle.
					if (selectedItems[ii][jj].GetType() == typeof(Opc.ItemIdentifier))
					{
						Opc.ItemIdentifier temp = (Opc.ItemIdentifier)selectedItems[ii][jj];
						items[z].ItemName = temp.ItemName;
						items[z].ItemPath = temp.ItemPath;
						items[z].ClientHandle = Guid.NewGuid().ToString();
						z++;
					}
				}
			}
      
			// add the items to the subscription.
			Opc.Da.ItemResult[] results = subscription.AddItems(items);

			// Success means the server returned at least one result; the individual result codes
			// are not checked.
			if (results.Length > 0) return true;
			else return false;
		}
		
		/// <summary>
		/// Builds one ItemValue per ItemIdentifier entry across all lists, with the item name
		/// trimmed; the array size is the total entry count, as in AddItemsToSubscription.
		/// </summary>
		private Opc.Da.ItemValue[] GetItemItemValueFromSelection(ArrayList[] selectedItems)
		{
			//Anzahl der Items in der Liste bestimmen
			int ItemCt = 0;
			for (int i = 0; i < selectedItems.Length; i++) 
			{
				ItemCt = ItemCt + selectedItems[i].Count;
			}
			Opc.Da.ItemValue[] items = new Opc.Da.ItemValue[ItemCt];

			int ii = 0;
			int z = 0;
			for (; ii < selectedItems.Length; ii++) 
			{
				for (int jj = 0; jj < selectedItems[ii].Count; jj++) 
				{
					if (selectedItems[ii][jj].GetType() == typeof(Opc.ItemIdentifier))
					{
						Opc.ItemIdentifier temp = (Opc.ItemIdentifier)selectedItems[ii][jj];
						items[z] = new Opc.Da.ItemValue(temp.ItemName.Trim());
						z++;
					}
				}
			}
			return items;	
		}

		/// <summary>
		/// Adds the single internal debug item with an empty path and a new GUID client handle;
		/// success is judged by result count only.
		/// </summary>
		private bool AddDebugItemToSubscription(Opc.Da.Subscription subscription)
		{
			Opc.Da.Item[] items = new Opc.Da.Item[1];

			items[0] = new Opc.Da.Item();
			items[0].ItemName = "PELRAVEL_Internals/DebugInfo";
			items[0].ItemPath = "";
			items[0].ClientHandle = Guid.NewGuid().ToString();
			// add the items to the subscription.
			Opc.Da.ItemResult[] results = subscription.AddItems(items);
			
			if (results.Length > 0) return true;
			else return false;
		}

		
		/// <summary>
		/// Opens a read/write table for items chosen in the selection dialog, which is preloaded
		/// with the last interval and deadband and returns the user's choice through the ref
		/// arguments.
		/// </summary>
		private void WriteMI_Click(object sender, System.EventArgs e)
		{
            try
            {
                ArrayList[] selectedItems = null;
                int intv = 5000;
                float defaultDeadBand = (float)0.0;

                SelectItems d = new SelectItems(m_CultureString);
                if (m_server == null)
                {
                    MessageBox.Show(res.GetString("MSG_NOTCONNECTED"), res.GetString("MSG_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                intv = m_LastIntv;
                defaultDeadBand = m_LastDeadBand;
                selectedItems = d.ShowDialog(m_server, ref intv, ref defaultDeadBand, m_CultureString);



                // A null or empty selection, such as a cancelled dialog, opens nothing and keeps
                // the last interval and deadband.
                if (selectedItems != null && selectedItems.Length > 0)
                {
                    m_LastIntv = intv;
                    m_LastDeadBand = defaultDeadBand;
                    TableDiaReadWrite dlg = new TableDiaReadWrite(m_CultureString);
                    dlg.MdiParent = this;
                    dlg.Show();
                    // The window is shown and parented before SetDiagramItems, so it is already
                    // inside the MDI frame when it gets the server and items.
                    dlg.SetDiagramItems(m_server, selectedItems, true, intv);
                }


            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    "An unexpected exception occurred. Application exiting.\r\n\r\n" + ex.Message,
                    "TalneTo");
            }


		}

		private void WindowsHorMI_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}
		
		private void WindowsCascadeMI_Click_1(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);	
		}

		private void WindowsIconsMI_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.ArrangeIcons);
		}

		private void WindowsVertMI_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);
		}

		private void WindowsCloseAllMI_Click(object sender, System.EventArgs e)
		{
			// Children already disposed are skipped so Close is not called on them.
			foreach (Form child in this.MdiChildren)
			{
				if (!child.IsDisposed) child.Close();
			}
		}

		/// <summary>
		/// Opens the debug table for the connected server; only reachable through the Options menu,
		/// which the constructor shows only in debug output mode.
		/// </summary>
		private void DebugInfoMI_Click(object sender, System.EventArgs e)
		{
            try
            {
                if (m_server == null)
                {
                    System.Windows.Forms.MessageBox.Show(
                        "Nicht mit einem OPCServer verbunden!",
                        "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                DebugInfoTable dlg = new DebugInfoTable(m_CultureString);

                dlg.MdiParent = this;
                dlg.Show();
                dlg.SetDiagramItems(m_server, 400);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    "An unexpected exception occurred. Application exiting.\r\n\r\n" + ex.Message,
                    "OPC .NET API Sample Data Access Client");
            }
		}

		/// <summary>
		/// Builds a debug table on its own subscription named "FClientDebug" with a 2000 ms update
		/// rate and the single debug item; the table opens only if the subscription exists and the
		/// item was added.
		/// </summary>
		private void DebugInfoMISave_Click(object sender, System.EventArgs e)
		{
            try
            {
                if (m_server == null)
                {
                    System.Windows.Forms.MessageBox.Show(
                        "Nicht mit einem OPCServer verbunden!",
                        "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Opc.Da.Subscription subscription = CreateSubscription(2000, (float)-1.0, "FClientDebug");
                if (subscription != null && AddDebugItemToSubscription(subscription))
                {
                    DebugInfoTable dlg = new DebugInfoTable(m_CultureString);

                    dlg.MdiParent = this;
                    dlg.Show();
                    dlg.SetDiagramItems(subscription);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    "An unexpected exception occurred. Application exiting.\r\n\r\n" + ex.Message,
                    "OPC .NET API Sample Data Access Client");
            }
		}
		
		/// <summary>
		/// Opens a table that reads the chosen items synchronously from the server every interval;
		/// the deadband controls are hidden because this mode does not use a subscription deadband.
		/// </summary>
		private void SyncTablediaMI_Click(object sender, System.EventArgs e)
		{
            try
            {
                ArrayList[] selectedItems = null;
                int intv = 5000;
                SelectItems d = new SelectItems(m_CultureString);
                float defaultDeadBand = (float)0.0;

                d.lblDeadBand.Visible = false;
                d.lblUnit.Visible = false;
                d.tbDeadband.Visible = false;

                if (m_server == null)
                {
                    System.Windows.Forms.MessageBox.Show(
                        "Nicht mit einem OPCServer verbunden!",
                        "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Only the interval is remembered here; m_LastDeadBand is neither used nor
                // changed.
                intv = m_LastIntv;
                selectedItems = d.ShowDialog(m_server, ref intv, ref defaultDeadBand, m_CultureString);

                if (selectedItems != null && selectedItems.Length > 0)
                {
                    m_LastIntv = intv;
                    TableDia dlg = new TableDia(m_CultureString);

                    dlg.MdiParent = this;
                    dlg.Show();
                    dlg.SetDiagramItems(m_server, selectedItems, intv, null);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    "An unexpected exception occurred. Application exiting.\r\n\r\n" + ex.Message,
                    "OPC .NET API Sample Data Access Client");
            }
		}
		
		/// <summary>
		/// Opens a table fed by asynchronous reads on a subscription; the deadband controls are
		/// hidden and the deadband passed on is -1.0, which CreateSubscription ignores.
		/// </summary>
		private void AsyncTablediaMI_Click(object sender, System.EventArgs e)
		{
            try
            {
                if (m_server == null)
                {
                    System.Windows.Forms.MessageBox.Show(
                        "Nicht mit einem OPCServer verbunden!",
                        "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                ArrayList[] selectedItems = null;
                int intv = 5000;
                SelectItems d = new SelectItems(m_CultureString);
                float defaultDeadBand = (float)0.0;

                d.lblDeadBand.Visible = false;
                d.lblUnit.Visible = false;
                d.tbDeadband.Visible = false;
                intv = m_LastIntv;
                selectedItems = d.ShowDialog(m_server, ref intv, ref defaultDeadBand, m_CultureString);


                if (selectedItems != null && selectedItems.Length > 0)
                {
                    m_LastIntv = intv;
                    defaultDeadBand = (float)-1.0;
                    // The subscription's update rate is ten times the chosen interval; example:
                    // 5000 ms gives 50000 ms, while the table itself gets the plain 5000.
                    Opc.Da.Subscription subscription = CreateSubscription(intv * 10, defaultDeadBand, null);
                    if (subscription != null && AddItemsToSubscription(subscription, selectedItems))
                    {
                        TableDia dlg = new TableDia(m_CultureString);

                        dlg.MdiParent = this;
                        dlg.Show();
                        dlg.SetDiagramItems(subscription, true, intv, null);
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    "An unexpected exception occurred. Application exiting.\r\n\r\n" + ex.Message,
                    "OPC .NET API Sample Data Access Client");
            }
		}

		/// <summary>
		/// Collects read mode, interval, deadband and item parameters from every MDI child whose
		/// runtime type is exactly TableDia. Two passes are used: the first counts, so the array
		/// has the right size, the second fills it. Returns null when no such window is open.
		/// </summary>
		private DIAINFO[] GetAllOpenDiagramParameters()
		{
			int ct = 0;
			foreach (Form child in this.MdiChildren)
			{
				if (child.GetType()==typeof(TableDia)) ct++;
			}
			if (ct > 0)
			{
				DIAINFO[] DiaArray = new DIAINFO[ct];
				int ii = 0;
				foreach (Form child in this.MdiChildren)
				{
					if (child.GetType()==typeof(TableDia))
					{
						DiaArray[ii].Parameter = ((TableDia)child).GetDiagramInfos();
						DiaArray[ii].ReadMode = ((TableDia)child).GetReadMode();
						DiaArray[ii].Interval = ((TableDia)child).GetRefreshInterval();
						DiaArray[ii].DeadBand = ((TableDia)child).GetDeadBand();
						ii++;
					}
				}
				return DiaArray;
			}
			return null;
		}

		/// <summary>
		/// Recreates one table per stored entry whose parameter is a TABLEDIA and returns how many
		/// were attempted; entries of other types are skipped, and a null or empty array returns 0.
		/// </summary>
		private short MakeDiagramsFromParameter(DIAINFO[] diaParam)
		{
			short ct = 0; //Anzahl der erfolgreich gemachten
			
			if (diaParam == null || diaParam.Length < 1) return ct; 
			for (int ii = 0; ii < diaParam.Length ; ii++)
			{
				if ( diaParam[ii].Parameter.GetType() == typeof(TABLEDIA))
				{
					// The window number is the entry's position plus one, so the first entry gets
					// subscription and write names ending in 1.
					MakeDiagram((TABLEDIA)diaParam[ii].Parameter, diaParam[ii].Interval, diaParam[ii].ReadMode, diaParam[ii].DeadBand, ii+1);
					ct++;
					// Waits 2 seconds on the UI thread while fewer tables than entries have been
					// made; example: with 3 matching entries it waits after the first and second,
					// 4 seconds in all.
					if (ct < diaParam.Length) System.Threading.Thread.Sleep(2000);
				}
			}

			return ct;
		}

		
		/// <summary>
		/// Opens a table fed by data callbacks on a subscription that uses the chosen interval and
		/// deadband, both remembered for the next dialog.
		/// </summary>
		private void CallbackTablediaMI_Click(object sender, System.EventArgs e)
		{
            try
            {
                if (m_server == null)
                {
                    System.Windows.Forms.MessageBox.Show(
                        "Nicht mit einem OPCServer verbunden!",
                        "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                ArrayList[] selectedItems = null;
                int intv = 5000;
                float defaultDeadBand = (float)0.0;
                SelectItems d = new SelectItems(m_CultureString);

                intv = m_LastIntv;
                defaultDeadBand = m_LastDeadBand;
                selectedItems = d.ShowDialog(m_server, ref intv, ref defaultDeadBand, m_CultureString);


                if (selectedItems != null && selectedItems.Length > 0)
                {
                    m_LastIntv = intv;
                    m_LastDeadBand = defaultDeadBand;
                    Opc.Da.Subscription subscription = CreateSubscription(intv, defaultDeadBand, null);
                    if (subscription != null)
                    {
                        // modify the subscription state.
                        SubscriptionState state = new SubscriptionState();

                        // Only the keep-alive of 120000 ms is changed; the mask limits ModifyState
                        // to that field, so name, rate and deadband set at creation stay.
                        state.KeepAlive = 120000;
                        // save the changes.
                        subscription.ModifyState((int)StateMask.KeepAlive, state);

                        if (AddItemsToSubscription(subscription, selectedItems))
                        {
                            TableDia dlg = new TableDia(m_CultureString);

                            dlg.MdiParent = this;
                            dlg.Show();
                            dlg.SetDiagramItems(subscription, false, intv, null);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    "An unexpected exception occurred. Application exiting.\r\n\r\n" + ex.Message,
                    "OPC .NET API Sample Data Access Client");
            }


		}

		/// <summary>
		/// Rebuilds one table from saved parameters: all saved items go into a single selection
		/// list, then ReadMode picks the same setup as the menus, 0 callback, 1 synchronous, 2
		/// asynchronous with ten times the interval. Any other ReadMode creates nothing, and any
		/// error is only written to the console.
		/// </summary>
		private void MakeDiagram(TABLEDIA tableParam, int intv, int ReadMode, float fDeadBand, int no)
		{
			ArrayList[] selectedItems = new ArrayList[1];
			try
			{
				selectedItems[0] = new ArrayList();
				for (int ii = 0; ii < tableParam.ItemParam.Length ; ii++)
				{
					selectedItems[0].Add (new Opc.ItemIdentifier(tableParam.ItemParam[ii].ItemPath, tableParam.ItemParam[ii].ItemName));
				}
			
				if (selectedItems != null && selectedItems.Length > 0)
				{
					if (ReadMode == 0) //Callback
					{
						Opc.Da.Subscription subscription = CreateSubscription(intv, fDeadBand, "FClientWindow"+no.ToString());
						if (subscription != null && AddItemsToSubscription(subscription, selectedItems))
						{
							TableDia dlg = new TableDia(m_CultureString);

							dlg.MdiParent = this;
							dlg.Show();
							dlg.SetDiagramItems(subscription, false, intv, "FClientWrite"+no.ToString());
						}
					}
						
					else if (ReadMode == 1) //synchron
					{
						TableDia dlg = new TableDia(m_CultureString);

						dlg.MdiParent = this;
						dlg.Show();
						dlg.SetDiagramItems(m_server, selectedItems, intv, "FClientWrite"+no.ToString());
					}

					else if (ReadMode == 2) //asynchron
					{
						Opc.Da.Subscription subscription = CreateSubscription(intv * 10, (float)-1.0, "FClientWindow"+no.ToString());
						if (subscription != null && AddItemsToSubscription(subscription, selectedItems))
						{
							TableDia dlg = new TableDia(m_CultureString);

							dlg.MdiParent = this;
							dlg.Show();
							dlg.SetDiagramItems(subscription, true, intv, "FClientWrite"+no.ToString());
						}
					}

				}
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
		}
		#endregion
		
		/// <summary>
		/// Asks a Yes/No question whose text comes from the given resource key; callers stop their
		/// action on No.
		/// </summary>
		private DialogResult SicherheitsAbfrage(string szResourceString)
		{
			string szQuestion = res.GetString(szResourceString);
			string szCaption = res.GetString("MSG_SECUREINFO");
			DialogResult rc = MessageBox.Show(szQuestion, szCaption, MessageBoxButtons.YesNo, 
				MessageBoxIcon.Question);
			return rc;

		}

		/// <summary>
		/// Reads the connect-configuration and stores it in global variables
		/// </summary> 
		private void ReadCurrentConf( )
		{
			// Fills m_cnfConfig from the XML file in two steps, open and read. If either step
			// fails, the same defaults are written, with the locale taken from m_CultureString,
			// which is still "de" when called from the constructor.
			bool rc;
			m_cnf = new ProgramConfig();
			m_cnfConfig = new CONFIGSERVER();
			rc = m_cnf.Open("MSIOPCServerW.config.xml");
			if (rc == false)
			{
				// use default configuration
				m_cnfConfig.OPCServerType = "MSIOPCDaServer";
				m_cnfConfig.DefaultLocale = m_CultureString;
				m_cnfConfig.Locale2 = "en";
				m_cnfConfig.Locale3 = ""; 
				m_cnfConfig.Locale4 = "";
				m_cnfConfig.Separator = "/";
				m_cnfConfig.DebugOutputMode = 0;
				m_cnfConfig.DebugFileName ="";
				m_cnfConfig.AppendToDebugFile = false;
				return;
			}
			

			// A fresh object is used for reading, so the defaults set above are not mixed into a
			// successful read.
			m_cnfConfig = new CONFIGSERVER();

			rc = m_cnf.ReadConfiguration(ref m_cnfConfig);
			// After a failed read the listed default fields overwrite whatever the read had
			// already set.
			if (rc == false)
			{
				// use default configuration
				m_cnfConfig.OPCServerType = "MSIOPCDaServer";
				m_cnfConfig.DefaultLocale = m_CultureString;
				m_cnfConfig.Locale2 = "en";
				m_cnfConfig.Locale3 = ""; 
				m_cnfConfig.Locale4 = "";
				m_cnfConfig.Separator = "/";
				m_cnfConfig.DebugOutputMode = 0;
				m_cnfConfig.DebugFileName ="";
				m_cnfConfig.AppendToDebugFile = false;
			}
		}

		/// <summary>
		/// Minimizing hides the window, which is brought back through the tray icon's double-click
		/// or its Show entry. Any other resize tiles the open child windows horizontally.
		/// </summary>
		private void PELRAVELOpcClientMain_Resize(object sender, System.EventArgs e)
		{
			if (FormWindowState.Minimized == WindowState)
			{
                this.Hide();
			}
			else
			{
				if (this.MdiChildren.Length > 0) LayoutMdi(MdiLayout.TileHorizontal);
			}

		}

		private void WindowListMI_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Shows the hidden window and restores it from the minimized state; ShowMI_Click does the
		/// same from the tray menu.
		/// </summary>
		private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		private void ShowMI_Click(object sender, System.EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		/// <summary>
		/// Closes the form, which runs the closing prompt in PELRAVELOpcClientMain_FormClosing,
		/// like ExitMI_Click.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{

			this.Close();
		}

		/// <summary>
		/// Answering No cancels the close. On Yes, every TableDia child gets its bDoClose flag set
		/// before it is closed, then the server connection is closed.
		/// </summary>
		private void PELRAVELOpcClientMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (bDoClose == true) return;
			if (SicherheitsAbfrage("MSG_DOCLOSING")==DialogResult.No) 
			{
				e.Cancel = true;
				return;
			}
			e.Cancel = false;
			foreach (Form child in this.MdiChildren)
			{
				if (child.GetType()==typeof(TableDia)) 
				{
					((TableDia)child).bDoClose = true;
					child.Close();

				}
			}
			OnDisconnect();

		}
		
		#endregion
	}

//============================================================================
}
