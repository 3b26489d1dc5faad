/*
 * Lets the user choose where the simulation directory comes from: automatically from the
 * BlueDesign install entry under the current user, or manually from a path kept under the local
 * machine key as SimulationPath. The constructor translates the form texts, then tries the
 * BlueDesign path. If that fails, it switches to manual mode and loads the stored path, or falls
 * back to a fixed default. Only OK in manual mode writes the path back. The m_bInit flag keeps the
 * radio button handler idle until construction is done.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using TordeVel;

namespace GALMEVIA
{
    public partial class SettingsBlueEdit : System.Windows.Forms.Form
    {
        private PELRAVELResources m_Res;
        private MSICONFIGSTRUCT m_ConfigData;
        /// <summary>
        /// Stays false while the constructor runs, so checking simManuelPathRB there does not
        /// trigger the handler's registry reads or control changes.
        /// </summary>
        private bool m_bInit;
        private string m_CultureString = "de";

        public SettingsBlueEdit(string CultureString, MSICONFIGSTRUCT ConfigData, PELRAVELResources Res)
        {
            InitializeComponent();

            m_bInit = false;
            m_CultureString = CultureString;

            m_ConfigData = ConfigData;
            m_Res = Res;
            if (m_Res != null)
            {
                m_Res.ChangeTextInForm(this);
            }

            // Checking the manual button clears the auto button; the handler returns early at this
            // point, so the control states are set by hand below.
            if (GetBlueDesignInfoFromRegistry() == false)
            {
                simManuelPathRB.Checked = true;
                if (GetInfoFromRegistry() == false)
                {
                    dirTB.Text = "C:\\Programme\\RENNEDOR Tools\\BlueDesign\\Target";
                }
            }

            if (simAutoPathRB.Checked)
            {
                dirTB.Enabled = false;
                label3.Enabled = false;
                btnFileSource.Visible = false;
            }
            else
            {
                dirTB.Enabled = true;
                label3.Enabled = true;
                btnFileSource.Visible = true;
            }
            m_bInit = true;
        }

        private void okBTN_Click(object sender, System.EventArgs e)
        {
            // In automatic mode nothing is written. The button's DialogResult.OK closes the dialog
            // after this handler.
            if (simManuelPathRB.Checked)
                SetInfoToRegistry();
        }

        private void cancelBTN_Click(object sender, EventArgs e)
        {
        }

        private void btnFileSource_Click(object sender, EventArgs e)
        {
            try
            {
                // With an empty text box, the browser starts at the configured base directory plus
                // "\Programs".
                if (string.IsNullOrEmpty(dirTB.Text))
                    folderBrowserDialog1.SelectedPath = m_ConfigData.CnfData.szBaseDir + "\\Programs";
                else
                    folderBrowserDialog1.SelectedPath = dirTB.Text.Trim();

                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    dirTB.Text = folderBrowserDialog1.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being passed to the caller.
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Puts the trimmed SimulationPath value into dirTB. Returns true only when the key exists
        /// and the value is non-empty. A missing key, an empty value or any exception, such as a
        /// value that is not a string, gives false and leaves dirTB unchanged.
        /// </summary>
        private bool GetInfoFromRegistry()
        {
            try
            {
                RegistryKey rk;
                rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\GarviLor Software GmbH\\NET\\PELRAVELPrgEdVers4");
                if (rk != null)
                {
                    string simPath = (string)rk.GetValue("SimulationPath");
                    if (string.IsNullOrEmpty(simPath) == false)
                    {
                        dirTB.Text = simPath.Trim();
                    }
                    else
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Works like GetInfoFromRegistry, but reads LastPath from the current user and appends
        /// "\Target". For example, " D:\BD " becomes "D:\BD\Target".
        /// </summary>
        private bool GetBlueDesignInfoFromRegistry()
        {
            try
            {
                RegistryKey rk;
                rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\RENNEDOR GmbH\\BlueDesign\\Install");
                if (rk != null)
                {
                    string simPath = (string)rk.GetValue("LastPath");
                    if (string.IsNullOrEmpty(simPath) == false)
                    {
                        dirTB.Text = simPath.Trim() + @"\Target";
                    }
                    else
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetInfoToRegistry()
        {
            try
            {
                RegistryKey rk;
                // CreateSubKey opens the key, or creates it if it is missing.
                rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\GarviLor Software GmbH\\NET\\PELRAVELPrgEdVers4");
                if (rk != null)
                {
                    if (string.IsNullOrEmpty(dirTB.Text) == false)
                        rk.SetValue("SimulationPath", dirTB.Text.Trim());
                    // Returns true even when an empty text box meant nothing was written.
                    return true;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Checking either radio button changes this button's state, so this handler covers both
        /// directions. Each switch reloads dirTB from that mode's registry source and overwrites
        /// any typed path. If the read fails, the current text stays.
        /// </summary>
        private void simAutoPathRB_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bInit == false)
                return;

            if (simAutoPathRB.Checked)
            {
                dirTB.Enabled = false;
                label3.Enabled = false;
                btnFileSource.Visible = false;
                GetBlueDesignInfoFromRegistry();
            }
            else
            {
                dirTB.Enabled = true;
                label3.Enabled = true;
                btnFileSource.Visible = true;
                GetInfoFromRegistry();
            }
        }

        /// <summary>
        /// Left empty because simAutoPathRB_CheckedChanged already handles the switch.
        /// </summary>
        private void simManuelPathRB_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
