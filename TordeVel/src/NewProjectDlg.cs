/*
 * A Windows Forms dialog that collects a new project's name, author and directory names, plus an
 * optional .cdb file to import, and registers the project in the program configuration. Callers
 * use GetProjectName, which shows the dialog modally and returns a path built from the fields. The
 * OK handler opens the configuration for the software type and rejects a duplicate name. It then
 * creates the base and data directories, copies the import file and its companions, adds the
 * project with optional line chart data, and saves. The software type string given to the
 * constructor decides which fields are shown and which of those steps run.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TordeVel
{
  public class NewProjectDlg : Form
  {
    public TextBox			TBProject;
		public TextBox			TBAuthor;
		public TextBox			TBBasisVerzeichnis;
		public TextBox			TBDataVerzeichnis;
		public TextBox			TBHisVerzeichnis;
		public TextBox			TBAlarmVerzeichnis;
		public TextBox			TBBatchVerzeichnis;
		public TextBox			TBRepVerzeichnis;
		public TextBox			TBPicVerzeichnis;
    private Button button1;
    private Button button2;
    private Label	LBproject;
    private Label	LBbasedir;
    private Label	LBdatadir;
    private Label	LBhisdir;
    private Label	LBalrdir;
    private Label	LBbatchdir;
    private Label	LBprotdir;
    private Label	LBpicdir;
    private Label LBauthor;
    /// <summary>
    /// Compared against fixed type strings in the constructor and the OK handler, and passed to
    /// MSIFILES.CONFIG and Config.AddProject.
    /// </summary>
    string m_SoftwareType;
    PELRAVELResources m_res;
    private Button btnFileSource;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    private Button btnImport;
    public TextBox TBImport;
    private Label label1;

    private System.ComponentModel.Container components = null;

    public NewProjectDlg(string szCultureString, string szSoftwareType)
    {
      // Must run before ChangeTextInForm, because the controls and their "Res=" tags exist only
      // after InitializeComponent.
      InitializeComponent();
      m_res = new PELRAVELResources(szCultureString);
      m_res.ChangeTextInForm(this);

      m_SoftwareType = szSoftwareType;

      // For these types the data directory box is disabled, so it keeps its default "DATA". The
      // other four directory rows are hidden, but their default texts ("HIS", "ALR" and so on) are
      // still written into the CONFIG.
      if (m_SoftwareType == "MSIOPCSERVER" || m_SoftwareType == "MSIOPCSERVER_RENNEDOR"
            || m_SoftwareType == "BLUEEDIT" || m_SoftwareType == "BLUEEDIT_SERVER"
            || m_SoftwareType =="MSIOPCSERVER_RENNEDOR_X" || m_SoftwareType == "MSIOPCSERVER_X"
            || m_SoftwareType == "MSIPRGEDVERS4_CONFIG" || m_SoftwareType == "MSIPRGEDVERS4")
      {
        TBDataVerzeichnis.Enabled = false;
        LBdatadir.Enabled = false;
        
        TBHisVerzeichnis.Visible = false;
        LBhisdir.Visible = false;
        TBAlarmVerzeichnis.Visible = false;
        LBalrdir.Visible = false;
        TBBatchVerzeichnis.Visible = false;
        LBbatchdir.Visible = false;
        TBRepVerzeichnis.Visible = false;
        LBprotdir.Visible = false;
        TBPicVerzeichnis.Visible = false;
        LBpicdir.Visible = false;
      }
      
      
    }

    /// <summary>
    /// Overwrites the base directory with the startup path on every call. On OK it returns
    /// base\data\name, for example C:\App, DATA and P1 give "C:\App\DATA\P1"; any other result
    /// gives null.
    /// </summary>
    public string GetProjectName()
    {
      string szName = null;
      TBBasisVerzeichnis.Text = Application.StartupPath;
      if(ShowDialog() != DialogResult.OK)
      {
        return null;
      }
      szName = TBBasisVerzeichnis.Text + "\\" + TBDataVerzeichnis.Text + "\\" +
               TBProject.Text;
      return szName;
    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }


    #region Vom Windows-Formulardesigner generierter Code
    private void InitializeComponent()
    {
      this.LBproject = new System.Windows.Forms.Label();
      this.TBProject = new System.Windows.Forms.TextBox();
      this.LBbasedir = new System.Windows.Forms.Label();
      this.LBdatadir = new System.Windows.Forms.Label();
      this.LBhisdir = new System.Windows.Forms.Label();
      this.LBalrdir = new System.Windows.Forms.Label();
      this.LBbatchdir = new System.Windows.Forms.Label();
      this.LBprotdir = new System.Windows.Forms.Label();
      this.LBpicdir = new System.Windows.Forms.Label();
      this.LBauthor = new System.Windows.Forms.Label();
      this.TBAuthor = new System.Windows.Forms.TextBox();
      this.TBBasisVerzeichnis = new System.Windows.Forms.TextBox();
      this.TBDataVerzeichnis = new System.Windows.Forms.TextBox();
      this.TBHisVerzeichnis = new System.Windows.Forms.TextBox();
      this.TBAlarmVerzeichnis = new System.Windows.Forms.TextBox();
      this.TBBatchVerzeichnis = new System.Windows.Forms.TextBox();
      this.TBRepVerzeichnis = new System.Windows.Forms.TextBox();
      this.TBPicVerzeichnis = new System.Windows.Forms.TextBox();
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.btnFileSource = new System.Windows.Forms.Button();
      this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
      this.btnImport = new System.Windows.Forms.Button();
      this.TBImport = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // LBproject
      // 
      this.LBproject.Location = new System.Drawing.Point(77, 28);
      this.LBproject.Name = "LBproject";
      this.LBproject.Size = new System.Drawing.Size(114, 27);
      this.LBproject.TabIndex = 0;
      this.LBproject.Tag = "Res=LBL_PROJECTNAME";
      this.LBproject.Text = "Projektname:";
      // 
      // TBProject
      // 
      this.TBProject.Location = new System.Drawing.Point(211, 28);
      this.TBProject.Name = "TBProject";
      this.TBProject.Size = new System.Drawing.Size(202, 22);
      this.TBProject.TabIndex = 1;
      // 
      // LBbasedir
      // 
      this.LBbasedir.Location = new System.Drawing.Point(10, 209);
      this.LBbasedir.Name = "LBbasedir";
      this.LBbasedir.Size = new System.Drawing.Size(124, 28);
      this.LBbasedir.TabIndex = 2;
      this.LBbasedir.Tag = "Res=LBL_BASEDIR";
      this.LBbasedir.Text = "Basisverzeichnis:";
      // 
      // LBdatadir
      // 
      this.LBdatadir.Location = new System.Drawing.Point(10, 246);
      this.LBdatadir.Name = "LBdatadir";
      this.LBdatadir.Size = new System.Drawing.Size(134, 27);
      this.LBdatadir.TabIndex = 3;
      this.LBdatadir.Tag = "Res=LBL_DATADIR";
      this.LBdatadir.Text = "Dataverzeichnis:";
      // 
      // LBhisdir
      // 
      this.LBhisdir.Location = new System.Drawing.Point(10, 283);
      this.LBhisdir.Name = "LBhisdir";
      this.LBhisdir.Size = new System.Drawing.Size(134, 27);
      this.LBhisdir.TabIndex = 4;
      this.LBhisdir.Tag = "Res=LBL_HISDIR";
      this.LBhisdir.Text = "Historienverzeichnis:";
      // 
      // LBalrdir
      // 
      this.LBalrdir.Location = new System.Drawing.Point(10, 320);
      this.LBalrdir.Name = "LBalrdir";
      this.LBalrdir.Size = new System.Drawing.Size(134, 27);
      this.LBalrdir.TabIndex = 5;
      this.LBalrdir.Tag = "Res=LBL_ALRDIR";
      this.LBalrdir.Text = "Alarmverzeichnis:";
      // 
      // LBbatchdir
      // 
      this.LBbatchdir.Location = new System.Drawing.Point(10, 357);
      this.LBbatchdir.Name = "LBbatchdir";
      this.LBbatchdir.Size = new System.Drawing.Size(134, 27);
      this.LBbatchdir.TabIndex = 6;
      this.LBbatchdir.Tag = "Res=LBL_BATCHDIR";
      this.LBbatchdir.Text = "Chargenverzeichnis:";
      // 
      // LBprotdir
      // 
      this.LBprotdir.Location = new System.Drawing.Point(10, 393);
      this.LBprotdir.Name = "LBprotdir";
      this.LBprotdir.Size = new System.Drawing.Size(144, 28);
      this.LBprotdir.TabIndex = 7;
      this.LBprotdir.Tag = "Res=LBL_REPDIR";
      this.LBprotdir.Text = "Protokollverzeichnis:";
      // 
      // LBpicdir
      // 
      this.LBpicdir.Location = new System.Drawing.Point(10, 430);
      this.LBpicdir.Name = "LBpicdir";
      this.LBpicdir.Size = new System.Drawing.Size(153, 28);
      this.LBpicdir.TabIndex = 8;
      this.LBpicdir.Tag = "Res=LBL_PICDIR";
      this.LBpicdir.Text = "Prozessbildverzeichnis:";
      // 
      // LBauthor
      // 
      this.LBauthor.Location = new System.Drawing.Point(10, 144);
      this.LBauthor.Name = "LBauthor";
      this.LBauthor.Size = new System.Drawing.Size(67, 28);
      this.LBauthor.TabIndex = 9;
      this.LBauthor.Tag = "Res=LBL_AUTHOR";
      this.LBauthor.Text = "Autor:";
      // 
      // TBAuthor
      // 
      this.TBAuthor.Location = new System.Drawing.Point(86, 144);
      this.TBAuthor.Name = "TBAuthor";
      this.TBAuthor.Size = new System.Drawing.Size(327, 22);
      this.TBAuthor.TabIndex = 10;
      // 
      // TBBasisVerzeichnis
      // 
      this.TBBasisVerzeichnis.Location = new System.Drawing.Point(163, 200);
      this.TBBasisVerzeichnis.Name = "TBBasisVerzeichnis";
      this.TBBasisVerzeichnis.Size = new System.Drawing.Size(451, 22);
      this.TBBasisVerzeichnis.TabIndex = 11;
      // 
      // TBDataVerzeichnis
      // 
      this.TBDataVerzeichnis.Location = new System.Drawing.Point(163, 237);
      this.TBDataVerzeichnis.Name = "TBDataVerzeichnis";
      this.TBDataVerzeichnis.Size = new System.Drawing.Size(451, 22);
      this.TBDataVerzeichnis.TabIndex = 12;
      this.TBDataVerzeichnis.Text = "DATA";
      // 
      // TBHisVerzeichnis
      // 
      this.TBHisVerzeichnis.Location = new System.Drawing.Point(163, 273);
      this.TBHisVerzeichnis.Name = "TBHisVerzeichnis";
      this.TBHisVerzeichnis.Size = new System.Drawing.Size(451, 22);
      this.TBHisVerzeichnis.TabIndex = 13;
      this.TBHisVerzeichnis.Text = "HIS";
      // 
      // TBAlarmVerzeichnis
      // 
      this.TBAlarmVerzeichnis.Location = new System.Drawing.Point(163, 310);
      this.TBAlarmVerzeichnis.Name = "TBAlarmVerzeichnis";
      this.TBAlarmVerzeichnis.Size = new System.Drawing.Size(451, 22);
      this.TBAlarmVerzeichnis.TabIndex = 14;
      this.TBAlarmVerzeichnis.Text = "ALR";
      // 
      // TBBatchVerzeichnis
      // 
      this.TBBatchVerzeichnis.Location = new System.Drawing.Point(163, 347);
      this.TBBatchVerzeichnis.Name = "TBBatchVerzeichnis";
      this.TBBatchVerzeichnis.Size = new System.Drawing.Size(451, 22);
      this.TBBatchVerzeichnis.TabIndex = 15;
      this.TBBatchVerzeichnis.Text = "BATCH";
      // 
      // TBRepVerzeichnis
      // 
      this.TBRepVerzeichnis.Location = new System.Drawing.Point(163, 384);
      this.TBRepVerzeichnis.Name = "TBRepVerzeichnis";
      this.TBRepVerzeichnis.Size = new System.Drawing.Size(451, 22);
      this.TBRepVerzeichnis.TabIndex = 16;
      this.TBRepVerzeichnis.Text = "REP";
      // 
      // TBPicVerzeichnis
      // 
      this.TBPicVerzeichnis.Location = new System.Drawing.Point(163, 421);
      this.TBPicVerzeichnis.Name = "TBPicVerzeichnis";
      this.TBPicVerzeichnis.Size = new System.Drawing.Size(451, 22);
      this.TBPicVerzeichnis.TabIndex = 17;
      this.TBPicVerzeichnis.Text = "PIC";
      // 
      // button1
      // 
      this.button1.Location = new System.Drawing.Point(154, 504);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(105, 46);
      this.button1.TabIndex = 18;
      this.button1.Tag = "Res=BTN_OK";
      this.button1.Text = "OK";
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // button2
      // 
      this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button2.Location = new System.Drawing.Point(326, 504);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(106, 46);
      this.button2.TabIndex = 19;
      this.button2.Tag = "Res=BTN_CANCEL";
      this.button2.Text = "Abbrechen";
      // 
      // btnFileSource
      // 
      this.btnFileSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.btnFileSource.Location = new System.Drawing.Point(652, 186);
      this.btnFileSource.Name = "btnFileSource";
      this.btnFileSource.Size = new System.Drawing.Size(38, 37);
      this.btnFileSource.TabIndex = 68;
      this.btnFileSource.Text = "...";
      this.btnFileSource.Click += new System.EventHandler(this.btnFileSource_Click);
      // 
      // btnImport
      // 
      this.btnImport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.btnImport.Location = new System.Drawing.Point(652, 77);
      this.btnImport.Name = "btnImport";
      this.btnImport.Size = new System.Drawing.Size(38, 37);
      this.btnImport.TabIndex = 69;
      this.btnImport.Text = "...";
      this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
      // 
      // TBImport
      // 
      this.TBImport.Location = new System.Drawing.Point(168, 80);
      this.TBImport.Name = "TBImport";
      this.TBImport.Size = new System.Drawing.Size(451, 22);
      this.TBImport.TabIndex = 71;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(14, 89);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(125, 28);
      this.label1.TabIndex = 70;
      this.label1.Tag = "Res=LBL_IMPORTPROJECT";
      this.label1.Text = "Importieren von:";
      // 
      // NewProjectDlg
      // 
      this.AcceptButton = this.button1;
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
      this.CancelButton = this.button2;
      this.ClientSize = new System.Drawing.Size(764, 573);
      this.Controls.Add(this.TBImport);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnImport);
      this.Controls.Add(this.btnFileSource);
      this.Controls.Add(this.button2);
      this.Controls.Add(this.button1);
      this.Controls.Add(this.TBPicVerzeichnis);
      this.Controls.Add(this.TBRepVerzeichnis);
      this.Controls.Add(this.TBBatchVerzeichnis);
      this.Controls.Add(this.TBAlarmVerzeichnis);
      this.Controls.Add(this.TBHisVerzeichnis);
      this.Controls.Add(this.TBDataVerzeichnis);
      this.Controls.Add(this.TBBasisVerzeichnis);
      this.Controls.Add(this.TBAuthor);
      this.Controls.Add(this.TBProject);
      this.Controls.Add(this.LBauthor);
      this.Controls.Add(this.LBpicdir);
      this.Controls.Add(this.LBprotdir);
      this.Controls.Add(this.LBbatchdir);
      this.Controls.Add(this.LBalrdir);
      this.Controls.Add(this.LBhisdir);
      this.Controls.Add(this.LBdatadir);
      this.Controls.Add(this.LBbasedir);
      this.Controls.Add(this.LBproject);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "NewProjectDlg";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Tag = "Res=FRM_NEWPROJECT";
      this.Text = "Neues Projekt";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private void button1_Click(object sender, EventArgs e)
    {
      try
      {
        // Keeps the modal form open on the early returns below, so the user can correct the input.
        // If Config.Open fails, nothing else happens and the dialog also stays open.
        DialogResult = DialogResult.None;
        ProgramConfig Config = new ProgramConfig();
        if(Config.Open(MSIFILES.CONFIG(m_SoftwareType)))
        {
          CONFIG pc = new CONFIG();
          LINECHARTCONFIG lcc = new LINECHARTCONFIG();
          SINGLELINECONFIG[] aCurves = new SINGLELINECONFIG[32];
          // Fills the 32 curve slots from the stored configuration; they are renamed and written
          // back for the new project further down.
          Config.ReadLineChartConfiguration(ref lcc, ref aCurves);
          System.Data.DataTable dtProjects = Config.GetProjects();
          pc.szName = TBProject.Text;
          pc.szAuthor = TBAuthor.Text;
          pc.szBaseDir = TBBasisVerzeichnis.Text;
          pc.szDataDir = TBDataVerzeichnis.Text;
					pc.szHisDir = TBHisVerzeichnis.Text; 
					pc.szAlrDir = TBAlarmVerzeichnis.Text;
					pc.szBatchDir = TBBatchVerzeichnis.Text;	
					pc.szRepDir = TBRepVerzeichnis.Text; 
					pc.szPicDir = TBPicVerzeichnis.Text;
          pc.dtUpdate = DateTime.Now;

          if (dtProjects != null)
          {
            if (dtProjects.Rows.Count > 0)
            {

              // Single quotes are doubled for the DataTable.Select filter, so a name A'B becomes
              // the criterion ProjectName = 'A''B'.
              string szCriteria = "ProjectName = '" + pc.szName.Replace("'", "''") + "'";
              System.Data.DataRow[] dr = dtProjects.Select(szCriteria);
              if (dr.Length > 0)
              {
                System.Windows.Forms.MessageBox.Show(m_res.GetString("MSG_PROJECTEXIST"), m_res.GetString("INFO"),
                                                     MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
              }
            }
          }
				
					if(System.IO.Directory.Exists(pc.szBaseDir) == false)
					{
						System.IO.Directory.CreateDirectory(pc.szBaseDir);	
					}
					string szDatadir = pc.szBaseDir + "\\" + pc.szDataDir;
					if(System.IO.Directory.Exists(szDatadir) == false)
					{
						System.IO.Directory.CreateDirectory(szDatadir);	
					}
					// These checks run after the creation attempts, so they report only when a
					// directory still does not exist.
					if(System.IO.Directory.Exists(pc.szBaseDir) == false)
					{
						System.Windows.Forms.MessageBox.Show(m_res.GetString("MSG_BASEDIRNOTEXIST"), m_res.GetString("INFO"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
          if (System.IO.Directory.Exists(szDatadir) == false)
					{
					  System.Windows.Forms.MessageBox.Show(m_res.GetString("MSG_DATADIRNOTEXIST"), m_res.GetString("INFO"), 
							  MessageBoxButtons.OK, MessageBoxIcon.Warning);
					  return;
					}

          if (TBImport.Text != null)
          {
            // An empty or nonexistent import path skips all copying, and the project is still
            // added.
            if (TBImport.Text.Length > 0 && System.IO.File.Exists(TBImport.Text))
            {
              string szTarget = szDatadir + "\\" + pc.szName + ".cdb";
              // The comparison ignores case, so choosing the target file itself as the source does
              // not copy a file onto itself.
              if (string.Compare(TBImport.Text.Trim(), szTarget.Trim(), true) != 0)
              {
								// If the user answers No, the existing file is kept and the
								// project is still added. Companion files are copied only in the
								// else branch.
								if (System.IO.File.Exists(szTarget))
								{
                  if (System.Windows.Forms.MessageBox.Show(m_res.GetString("FILE_EXIST"), 
                    m_res.GetString("INFO"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
									{
										System.IO.File.Copy(TBImport.Text, szTarget, true);
									}
								}
								else
								{
								  string szSource = TBImport.Text;
								  System.IO.File.Copy(szSource, szTarget);
										
                  if (m_SoftwareType == "MSIPRGEDVERS4_CONFIG"
								      || m_SoftwareType == "MSIPRGEDVERS4"
								      || m_SoftwareType == "PELRAVEL-NICE"
                      || m_SoftwareType == "PELRAVEL-NICE_CONFIG"
                      || m_SoftwareType == "BLUEEDIT"
                      || m_SoftwareType == "BLUEEDIT_CONFIG")
                  {
                    // Replace changes every ".cdb" in the path, so D:\x\A.cdb becomes
                    // D:\x\A_Progr.cdb. Companions are copied only when present and not already at
                    // the target.
                    szSource = szSource.Replace(".cdb", "_Progr.cdb");
                    szTarget = szTarget.Replace(".cdb", "_Progr.cdb");
										if(System.IO.File.Exists(szSource) && !System.IO.File.Exists(szTarget))
										{
											System.IO.File.Copy(szSource, szTarget);	
										}
										// Both paths were rewritten above, so they are rebuilt
										// before the second suffix is applied.
										szTarget = szDatadir + "\\" + pc.szName + ".cdb";
										szSource = TBImport.Text;
                    szSource = szSource.Replace(".cdb", "_ProgrEuroTh.cdb");
                    szTarget = szTarget.Replace(".cdb", "_ProgrEuroTh.cdb");
										if(System.IO.File.Exists(szSource) && !System.IO.File.Exists(szTarget))
										{
											System.IO.File.Copy(szSource, szTarget);	
										}									
                  }
								}
              }
            }
          }
          if (Config.AddProject(pc, m_SoftwareType))
          {
            if (m_SoftwareType == "PELRAVEL-NICE"
              || m_SoftwareType == "MSIMETROTEC"
              || m_SoftwareType == "PELRAVEL-NICE-SERVER"
              || m_SoftwareType == "BLUEEDIT"
              || m_SoftwareType == "BLUEEDIT_SERVER"
              || m_SoftwareType == "MSIPRGEDVERS4"
              || m_SoftwareType == "MSIPRGEDVERS4_CONFIG")
            {
              lcc.szName = pc.szName;
              // Each curve slot takes the project name, so the line chart entries written back
              // belong to the new project.
              for (int i = 0; i < aCurves.Length; i++)
              {
                aCurves[i].szName = pc.szName;
              }
              Config.AddOrChangeLineChartData(lcc, aCurves);
            }

            // Only a successful save sets OK. If AddProject or Update fails, Close runs with
            // DialogResult still None, which a modal form turns into Cancel, so GetProjectName
            // returns null.
            if (Config.Update())
            {
              DialogResult = DialogResult.OK;
            }
          }
          Close();
        }
      }
      catch (Exception exc)
      {
        // Any exception, for example from directory creation or file copying, is reported here.
        // DialogResult stays None and the dialog stays open.
        MESSAGE.Exception(exc.Message);
      }
    }

    private void btnFileSource_Click(object sender, EventArgs e)
    {
      try
      {
        if (TBBasisVerzeichnis.Text != null)
        {
          if (TBBasisVerzeichnis.Text.Length > 0)
          {
            // The folder browser starts at the trimmed base directory, or at the startup path when
            // the box is empty.
            folderBrowserDialog1.SelectedPath = TBBasisVerzeichnis.Text.Trim();
          }
          else
          {
            folderBrowserDialog1.SelectedPath = Application.StartupPath;
          }

        }
        else
        {
          folderBrowserDialog1.SelectedPath = Application.StartupPath;
        }
        if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
        {
          TBBasisVerzeichnis.Text = folderBrowserDialog1.SelectedPath;
        }
      }
      catch (Exception exc)
      {
        MESSAGE.Exception(exc.Message);
      }
    }

    private void btnImport_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      // Because CheckFileExists is false, a typed name that does not exist can be accepted. The OK
      // handler then skips the import, since File.Exists fails.
      openFileDialog.CheckFileExists = false;
      openFileDialog.InitialDirectory = TBBasisVerzeichnis.Text + "\\" + TBDataVerzeichnis.Text;
      openFileDialog.RestoreDirectory = true;
      openFileDialog.CheckPathExists = true;
      openFileDialog.DefaultExt = ".cdb";
      openFileDialog.Filter = m_res.GetString("PELRAVEL_CONFIGFILES") + " (*.cdb)|*.cdb";
      openFileDialog.ValidateNames = true;
      openFileDialog.Title = m_res.GetString("IMPORT");
      openFileDialog.FileName = "";

      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
        if (openFileDialog.FileName != null)
        {
          if (openFileDialog.FileName.Trim().Length > 1)
          {
	          string path = openFileDialog.FileName; 
            // Strips a companion suffix so the base file is imported. IndexOf finds the first
            // match, for example D:\p\Plant_Progr.cdb becomes D:\p\Plant.
            int nPos = path.IndexOf("_Progr.cdb");
            if(nPos != -1)
            {
              path = path.Substring(0, nPos);
            }
            else
            {
              nPos = path.IndexOf("_ProgrEuroTh.cdb");
              if(nPos != -1)
              {
                path = path.Substring(0, nPos);
              }
            }

						nPos = path.IndexOf(".cdb");
            if(nPos != -1)
						{
							path = path.Substring(0, nPos);
						}

            

            // Fills the project name from the file name only when none is typed yet. With
            // D:\p\Plant the name becomes "Plant".
            if (String.IsNullOrEmpty(TBProject.Text))
            {
              nPos = path.LastIndexOf("\\");
              if (nPos != -1)
              {
                TBProject.Text = path.Substring(nPos+1);
              }
              else
              {
                TBProject.Text = path;
              }
            }
            // ".cdb" is appended again, so TBImport always names the base file and never a
            // companion file.
            TBImport.Text = path + ".cdb";
          }
				}
			}
		}
  }
}
