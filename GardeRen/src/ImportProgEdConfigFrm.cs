/*
 * Dialog that imports a configuration from a programmer-editor installation into the active
 * project. The constructor loads the localized texts and the help file, reads the active project
 * from the program configuration, and then checks the files. Start Import is enabled only when the
 * project's .cdb file and the source .mdb file both exist. Choosing a new source folder runs the
 * same check again. The import runs the converter's steps in sequence and stops at the first one
 * that returns false.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TordeVel;
using System.IO;

namespace GardeRen
{
    public partial class ImportProgEdConfigFrm : Form
    {
        public System.Windows.Forms.TextBox txtDbDest;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox txtDbSource;
        private System.Windows.Forms.Button btnFileSource;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        private CheckBox iso1745CHKBX;
        private CheckBox modbusCHKBX;
        private CheckBox profibusCHKBX;
        private Button ImportBTN;
        private Button CancelBTN;
        private PELRAVELResources m_Res;
        private string m_SourceFile;
        private string m_DestFile;
        private ProgramConfig m_cnf;
        private CONFIG m_cnfData;
        private FolderBrowserDialog folderBrowserDialog1;
        private HelpProvider helpProvider1;
        private ConfConvertProgEd m_ConfConvert;
        private string m_CultureString = "de";
        MSICONFIGSTRUCT m_ConfigData;

        public ImportProgEdConfigFrm(string szCultureString, MSICONFIGSTRUCT confData)
        {
            InitializeComponent();
            m_ConfigData    = confData;
            m_CultureString = szCultureString;
            m_Res = new PELRAVELResources(szCultureString);
            m_Res.ChangeTextInForm(this);
            
            helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);
            
            // The return value is not used; if opening or reading fails, m_cnfData stays a fresh
            // CONFIG, and CheckSourceAndDestFiles then disables the import when szName is null or
            // blank.
            ReadConfFile();
            CheckSourceAndDestFiles();
            // Shows the active project's name in place of the designer default "Standard"; this
            // only works because ReadConfFile has already run.
            txtDbDest.Text = m_cnfData.szName;
        }
        private bool ReadConfFile()
        {
            m_cnf = new ProgramConfig();
            m_cnfData = new CONFIG();
            if (!m_cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
            {
                MessageBox.Show("Bevor eine Konfiguration importiert werden kann, muss zuvor ein Projekt angelegt werden", "Info",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // The configuration is closed on this failure path as well as on success, so it is
            // never left open.
            if (!m_cnf.GetActiveProject(ref m_cnfData))
            {
                m_cnf.Close();
                return false;
            }
            m_cnf.Close();
            return true;
        }

        private void CheckSourceAndDestFiles()
        {
            if (m_cnfData.szName != null)
            {
                if (m_cnfData.szName.Trim() != "")
                {
                    // The destination path is built as base directory, data directory, then
                    // project name plus ".cdb", e.g. "D:\Proj\DATA\Plant1.cdb".
                    m_DestFile = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir + "\\" + m_cnfData.szName + ".cdb";
                    if (!File.Exists(m_DestFile))
                    {
                        ImportBTN.Enabled = false;
                        return;
                    }
                    // The default source "C:\PELRAVELProgEditor" gives
                    // "C:\PELRAVELProgEditor\DATA\PELRAVELProgEdit.mdb".
                    m_SourceFile = txtDbSource.Text + "\\DATA\\" + "PELRAVELProgEdit.mdb";
                    // A missing source database leaves m_SourceFile set but keeps the import
                    // disabled, so ImportBTN_Click never runs with it.
                    if (!File.Exists(m_SourceFile) || !File.Exists(m_SourceFile))
                    {
                        ImportBTN.Enabled = false;
                        return;
                    }
                    ImportBTN.Enabled = true;
                }
                else
                {
                    ImportBTN.Enabled = false;
                }
            }
            else
            {
                ImportBTN.Enabled = false;
            }
        }
        private void ImportBTN_Click(object sender, EventArgs e)
        {
                try
                {
                    Cursor = Cursors.WaitCursor;
                  m_ConfConvert = new ConfConvertProgEd(m_SourceFile, m_DestFile, m_CultureString, m_ConfigData);
                  // The && chain short-circuits, so each step runs only if the previous one
                  // returned true, and program files are converted only after all three succeed.
                  if (m_ConfConvert.ReadOldProgrammerConfig() && m_ConfConvert.WriteNewStandardFile() && m_ConfConvert.WriteToNewProgrammerFile())
                  {
                      m_ConfConvert.ConvertProgramFiles();
                  }
                  // OK is set whenever no exception occurs, even if one step returned false;
                  // setting it closes a modal dialog.
                  DialogResult = DialogResult.OK;
             }
             catch(Exception h)
             {
                 MessageBox.Show(h.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
             }
        // The cursor is reset after either the success path or the error message.
        Cursor = Cursors.Default;
    }
    private void btnFileSource_Click(object sender, EventArgs e)
    {

      folderBrowserDialog1.Description = m_Res.GetString("IMPORT_FOLDERMSG");
      folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
      folderBrowserDialog1.ShowNewFolderButton = false;
      if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
      {
        txtDbSource.Text = folderBrowserDialog1.SelectedPath;
        // The new folder changes m_SourceFile, so the enable check is repeated.
        CheckSourceAndDestFiles();
      }

    }
    }
}
