/*
 * Dialog that adds a new programmer row for a device to a DataTable supplied by the caller. The
 * constructor stores the configuration and device details and translates the form's texts through
 * the resource object. The caller then uses the ShowDialog overload. It picks the lowest unused
 * Prog_ID, proposes a default name, shows the form modally and, on OK, builds a new row from the
 * control values. The folder button fills the directory box from a folder picker that starts under
 * the configured base directory. The public count fields carry the chosen values back to the
 * caller after the dialog closes.
 */
namespace GardeRen
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;
	using TordeVel;

	using System.Data;
	using System.Windows;

	public partial class AddNewProgrammerFrm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Set by ShowDialog before the form is shown, so it holds the ID used in the default name
        /// and in the new row.
        /// </summary>
        public Int16 m_NewProgID;
        /// <summary>
        /// The count fields keep these initial values (1, 10, and 0 for the rest) unless the user
        /// confirms with OK. On OK they are parsed from the controls.
        /// </summary>
        public Int16 m_nProgs = 1;
        public Int16 m_nSegments = 10;
        public Int16 m_nAnalog;
        public Int16 m_nDigital;
        public Int16 m_nAddPara;

        CONFIG m_cnfData;
        PELRAVELResources res;
        private string m_CultureString = "de";
        private string m_DeviceName;
        private byte m_bIfcType;
        private byte m_bIfcNr = 1;

        private Int16 m_DevType;

		public AddNewProgrammerFrm(string CultureString, CONFIG cnfData, string szDevName, byte bIfcType, byte bIfcNr, Int16 devType)
		{
			InitializeComponent();
            try
            {
                m_cnfData = cnfData;
                m_CultureString = CultureString;
                m_DeviceName = szDevName;
                deviceLBL.Text = szDevName;
                m_bIfcType = bIfcType;
                m_bIfcNr = bIfcNr;
                m_DevType = devType;
                // The help file path is the application's startup folder joined with the path
                // MSIFILES.HELP returns for the software type and culture.
                helpProvider1.HelpNamespace = System.Windows.Forms.Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(),
                    m_CultureString);
                // Kept in res because ShowDialog later reads the default programmer name from it.
                res = new PELRAVELResources(m_CultureString);
                res.ChangeTextInForm(this);
            }
            catch
            {
                // Any exception here ends construction silently, and every step after the failing
                // one is skipped.
                return;
            }
		}
        /// <summary>
        /// ShowDialog()
        /// </summary>
        /// <param name="dt">e.g.TestData.m_programData</param>
        /// <param name="dev">device control</param>
        /// <returns>dialog result</returns>
        public DialogResult ShowDialog(DataTable dt, DeviceControl dev)
        {
            try
            {
                // The ID is chosen before the form opens so that the proposed name can end with
                // it. For free ID 3, the name is the resource prefix followed by 3.
                m_NewProgID = GetFreeProgID(dt);
                programmerName.Text = res.GetString("POGRAMMER_DEFNAME")+ m_NewProgID.ToString();

                DialogResult result = this.ShowDialog();

                if ((result == DialogResult.OK) && (dt != null))
                {
                    DataRow newRw = dt.NewRow();

                    // The combo boxes accept typed text, so a non-numeric or out-of-range entry
                    // makes Convert.ToInt16 throw. The catch below then shows the message and
                    // returns Cancel. Because Rows.Add is the last step, no partial row reaches
                    // the table.
                    m_nSegments = System.Convert.ToInt16(anzSegmCB.Text);
                    m_nProgs = System.Convert.ToInt16(anzProgrCB.Text);
                    m_nAnalog = System.Convert.ToInt16(anzAnalogCB.Text);
                    m_nDigital = System.Convert.ToInt16(anzDigitalCB.Text);
                    m_nAddPara = System.Convert.ToInt16(addParaTB.Text.Trim());

                    newRw["Prog_ID"] = m_NewProgID;
                    newRw["Name"] = programmerName.Text.Trim();
                    newRw["Gruppe"] = "";
                    newRw["Directory"] = dirTB.Text.Trim();
                    newRw["DBFile"] = fileNameTB.Text.Trim();
                    newRw["Anz_Segm"] = m_nSegments;
                    newRw["Nr_Progs"] = m_nProgs;
                    newRw["Nr_a_spur"] = m_nAnalog;
                    newRw["Nr_d_spur"] = m_nDigital;
                    newRw["Anz_Add"] = m_nAddPara;
                    newRw["TimeBase"] = timebaseCB.Text.Trim();
                    newRw["Gradient"] = gradientCB.Text.Trim();
                    newRw["Show"] = true;
                    newRw["AccessType"] = 0;
                    newRw["Username"] = "";
                    newRw["Device"] = deviceLBL.Text.Trim();
                    // Device type, address and interface number come from the DeviceControl passed
                    // in here, not from the values given to the constructor.
                    newRw["DeviceType"] = dev.m_deviceType;
                    newRw["DevAddr"] = dev.m_usAddr;
                    newRw["IfcNo"] = dev.m_IfcNr;
                    dt.Rows.Add(newRw);
                }
                return result;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return DialogResult.Cancel;
        }
        /// <summary>
        /// find free point in table
        /// <br>Alle Programmgeber werden in der Tabelle PROGRAMMER geführt. Durch prog_ID wird die ID des Programmgebers bestimmt.</br>
        /// <br>Mit der folgenden Funktion wird die nächst freie prog_ID bestimmt. Gibt es in der Tabelle noch keinen Datensatz, wird gleich mit 1 begonnen.</br>
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>ID</returns>
        private Int16 GetFreeProgID(DataTable dt)
        {
            if (dt == null) return 1;

            if (dt.Rows.Count < 1) return 1;

            DataRow rw;
            Int16 i = 1, iD = 1;

            // Collects all Prog_IDs regardless of row order and returns the first gap: for IDs
            // 1, 2, 4, the value 3 is not used, so 3 is returned.
            List<Int16> usedIDs = new List<Int16>();
            for (int loop = 0; loop < dt.Rows.Count; loop++)
            {
                rw = dt.Rows[loop];
                i = Convert.ToInt16(loop + 1);
                iD = DBUTILS.GetDbValue(i, "Prog_ID", rw);
                usedIDs.Add(iD);
            }
            // Checking 1..Count is enough. If all of those IDs are present, the Count rows hold
            // exactly those IDs, so Count+1 is free. With IDs 1, 2, 3 no gap is found and 4 is
            // returned. Duplicate IDs always leave a gap in that range.
            for (int loop = 0; loop < dt.Rows.Count; loop++)
            {
                i = Convert.ToInt16(loop + 1);
                if (!usedIDs.Contains(i)) return i;
            }
            i = Convert.ToInt16(dt.Rows.Count+1);
            return i;
        }
        /// <summary>
        /// btnFileSource_Click
        /// <br>Auswahl des Projektverzeichnisses. Vorgabe ist das Unterverzeichnis Programs des Basisverzeichnisses.</br>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFileSource_Click(object sender, EventArgs e)
        {
            try
            {
                // The picker starts at the Programs subfolder of the configured base directory. If
                // the user cancels, dirTB keeps its current text, such as the designer default.
                folderBrowserDialog1.SelectedPath = m_cnfData.szBaseDir + "\\Programs";

                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    dirTB.Text = folderBrowserDialog1.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }

        }
	}
}
