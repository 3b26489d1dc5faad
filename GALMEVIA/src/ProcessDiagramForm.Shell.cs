using System;
using System.Collections;
using System.Windows.Forms;
using TordeVel;

namespace GALMEVIA
{
    /// <summary>
    /// The process picture window: fields, controls and entry. The main window creates it with its
    /// configuration and item list, sets the button callbacks and calls OpenPicture.
    /// </summary>
    internal partial class ProcessDiagramForm : System.Windows.Forms.Form
    {
        private ArrayList figures = new ArrayList();        // the elements as drawn (scaled)
        private ArrayList figuresOrg = new ArrayList();     // the elements as read (unscaled)
        private ArrayList[] selectedItems = null;
        private Opc.Da.Subscription m_Subscription = null;
        private Hashtable m_PIDs = null;
        private PELRAVELResources m_Res = null;
        private MSICONFIGSTRUCT m_ConfigData;
        private string m_CultureString = "de";
        private int m_DiaWidth = 0;
        private int m_DiaHeight = 0;
        private bool m_bDiaLoaded = false;
        private bool m_bDoRead = false;
        private bool m_bServerAvailable = false;
        private Hashtable m_LastValueUpdateTime = new Hashtable();
        private GalmeViaMainForm m_MainWindow = null;
        private string m_ProcessPicPath = null;
        private Queue ValueQueue = new Queue();
        private object thisLock1 = new object();
        private int UpdateRate = 1000;

        // Button functions, given by the main window
        internal ApplicationSelected StartApplication;     // start another application
        internal ProcessDiaSelected OpenProcessDiagram;    // open another picture
        internal LineDiaSelected NewLineDiagram;           // open a line diagram
        internal BarDiaSelected NewBarDiagram;             // open a bar diagram
        internal TableDiaSelected NewTableDiagram;         // open a table diagram
        internal HisDiaSelected NewHisDiagram;             // open a history diagram

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer CheckTimer;
        private System.Windows.Forms.Timer DisplayTimer;
        private SplitContainer splitContainer1;
        private PictureBox pictureBox1;

        internal ProcessDiagramForm(string CultureString, MSICONFIGSTRUCT ConfigData, PELRAVELResources Res, Hashtable PIDs, GalmeViaMainForm MainWindow)
        {
            InitializeComponent();
            m_CultureString = CultureString;
            m_ConfigData = ConfigData;
            m_Res = Res;
            m_PIDs = PIDs;
            m_MainWindow = MainWindow;
            // The same folder the main window falls back to when a picture file is not found.
            m_ProcessPicPath = ConfigData.CnfData.szBaseDir + "\\" + ConfigData.CnfData.szPicDir;
        }

        /// <summary>
        /// Reads the picture file and subscribes its items. The caption is the file name, which is
        /// what a saved diagram set stores.
        /// </summary>
        internal void OpenPicture(string FileName, Opc.Da.Server Server)
        {
            this.Text = FileName;
            ReadXML(FileName);
            // Must run before m_bServerAvailable is set, which is true only when a subscription
            // was made.
            InitSubscriptionForItems(Server);
            InitHisDiagrams(Server);
            m_bServerAvailable = (m_Subscription != null);
            // InitSubscriptionForItems sets CheckTimer's interval to the update rate and switches
            // it off. This line switches it on again at that rate.
            CheckTimer.Enabled = true;
            DisplayTimer.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // components holds both timers, so they are disposed with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CheckTimer starts at 1000 and DisplayTimer at 100. Only CheckTimer is later changed to
        /// the subscription rate.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CheckTimer = new System.Windows.Forms.Timer(this.components);
            this.DisplayTimer = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1 = new SplitContainer();
            this.pictureBox1 = new PictureBox();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            this.CheckTimer.Interval = 1000;
            this.CheckTimer.Tick += new EventHandler(this.CheckTimer_Tick);
            this.DisplayTimer.Interval = 100;
            this.DisplayTimer.Tick += new EventHandler(this.DisplayTimer_Tick);
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Panel2.Controls.Add(this.pictureBox1);
            this.splitContainer1.Panel2.Paint += new PaintEventHandler(this.splitContainer1_Panel2_Paint);
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Size = new System.Drawing.Size(400, 300);
            this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseClick += new MouseEventHandler(this.pictureBox1_MouseClick);
            this.pictureBox1.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.Resize += new EventHandler(this.pictureBox1_Resize);
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.splitContainer1);
            this.Name = "ProcessDiagramForm";
            this.Activated += new EventHandler(this.ProcessDiagramForm_Activated);
            this.FormClosing += new FormClosingEventHandler(this.ProcessDiagramForm_FormClosing);
            this.Load += new EventHandler(this.ProcessDiagramForm_Load);
            this.Resize += new EventHandler(this.ProcessDiagramForm_Resize);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
