/*
 * Copies plant configuration from a source Access database into a destination database, and fills
 * the destination's interface, COM port and Profibus tables from an INI file. Each table
 * conversion opens one OLE DB connection to each database and runs the caller's SQL on the source.
 * It walks the rows through the shared m_Reader and inserts one destination row per source row,
 * with an adapter whose INSERT comes from OleDbCommandBuilder. GetDbValue reads columns of
 * whatever row m_Reader is positioned on, so it is only meaningful inside a conversion loop after
 * Read(). ConvertDeviceTable's return value and GetIfcTypesFromIniDatei's array have the shapes of
 * the bArithIfc and ifcTypes parameters taken by ConvertChannelTable and ConvertIniDatei. Errors
 * are shown in message boxes or passed to MESSAGE.Exception instead of being thrown.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Data;
using System.Data.OleDb;
using System.IO;

using TordeVel;

namespace GardeRen
{
    /// <summary>
    /// Klasse zum konvertieren einer alle Tag-Mdb-Datenbank in eine Itemlisten-Mdb-Datenbank.
    /// </summary>
    public class ConfConvertWPCI
    {
        /// <summary>
        /// Reader over the source query of the conversion currently running; each Convert*Table
        /// method replaces it, and GetDbValue reads the current row from it.
        /// </summary>
        private OleDbDataReader m_Reader;
        /// <summary>
        /// Source and destination paths are concatenated unquoted into the Jet OLE DB connection
        /// strings of every conversion.
        /// </summary>
        private string m_Source;
        private string m_Destination;
        /// <summary>
        /// Culture string handed to MSIResources and to every ConvertProgress dialog; the
        /// constructor always overwrites the "de" initializer.
        /// </summary>
        private string m_CultureString = "de";
        /// <summary>
        /// Supplies the localized "ERROR" caption for every message box in this class.
        /// </summary>
        private MSIResources m_Res;

        /// <summary>
        /// Konstruktor der Klasse.
        /// </summary>
        /// <param name="sourceFile">Gibt die Quelldatei an.</param>
        /// <param name="destFile">Gibt die Zieldatei an.</param>
        public ConfConvertWPCI(string sourceFile, string destFile, string szCultureString)
        {
            m_Source = sourceFile;
            m_Destination = destFile;
            m_CultureString = szCultureString;
            // The resource object is built once here and reused by all conversions.
            m_Res = new MSIResources(m_CultureString);
        }

        /// <summary>
        /// Reads each source row of szCmdOldDB and builds one Items row with a fresh PID, then
        /// inserts it at once. DevFamily selects how DeviceParameter1..5, the access rights and the
        /// canonical type are derived. A nonzero softwareType takes the canonical type from Option3
        /// and builds hierarchical item names. bArithIfc replaces the interface number for family
        /// 10. After the loop, the last PID used is stored back in the PID table.
        /// </summary>
        public void ConvertChannelTable(string szCmdOldDB, short DevFamily, short softwareType, byte bArithIfc)
        {
            short x = 0;
            // Declared outside the loop, so its value carries from one row to the next unless
            // family 5 or 9 assigns it; it starts at 1.
            ushort accessRights = 1;
            string szTemp = "";
            short DevCode = 0;
            OleDbConnection conn;
            OleDbConnection conn1;
            OleDbDataAdapter dbAdpt;
            OleDbCommand dbCmd = null;
            DataSet dataSet = new DataSet();
            DataTable dataTable = null;
            DataRow row = null;
            OleDbCommandBuilder cmd = null;
            int lastPid = 0;
            short Adr = 0;

            // Starting value only; it is reset to 8 at the top of every row.
            uint canonialType = 8;
            // itemParams become DeviceParameter1..5 of the row; paramsByType holds the source
            // columns Option1..Option3.
            uint[] itemParams = new uint[5];
            uint[] paramsByType = new uint[3];

            // conn reads the source; conn1 writes the destination and also serves GetLastPid and
            // SaveLastPid.
            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Source);
            conn1 = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Destination + ";User ID=Admin;Password=");
            dbAdpt = new OleDbDataAdapter();

            try
            {
                conn.Open();
                conn1.Open();
                // Read before any insert, so the first new item gets the stored last PID plus one.
                lastPid = GetLastPid(conn1);
                // The adapter's select exists only to obtain the Items schema and to let
                // OleDbCommandBuilder derive the INSERT statement.
                dbAdpt = new OleDbDataAdapter("Select * From Items", conn1);

                dbCmd = new OleDbCommand(szCmdOldDB, conn);
                // This reader stays open on conn for the whole loop below.
                m_Reader = dbCmd.ExecuteReader();

                cmd = new OleDbCommandBuilder(dbAdpt);
                dbAdpt.InsertCommand = cmd.GetInsertCommand();

                // Fill then Clear keeps the column schema but drops the existing destination rows,
                // so later Update calls insert only the rows added here.
                dbAdpt.Fill(dataSet, "Items");
                dataSet.Clear();
                dataTable = dataSet.Tables["Items"];
            }
            catch (Exception ex)
            {
                // Any failure while opening or preparing closes whichever connection is open and
                // returns before anything is written.
                MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                if (conn != null)
                    if (conn.State == ConnectionState.Open)
                        conn.Close();	// ado Datenbank schließen

                if (conn1 != null)
                    if (conn1.State == ConnectionState.Open)
                        conn1.Close();	// Access Datenbank schließen

                return;
            }

            // The progress dialog is shown modelessly; the loop updates its label and bar for each
            // source row.
            ConvertProgress progDlg = new ConvertProgress(m_CultureString);
            progDlg.lblConvert.Text = "";
            progDlg.progressBar1.Value = 0;
            progDlg.Show();
            int progressPos = 0;

            while (m_Reader.Read())
            {
                try
                {
                    canonialType = 8;
                    // paramsByType is filled further down, so Option3 of the current row is read
                    // here directly.
                    if (softwareType != 0)
                        canonialType = GetCanonialType((uint)(int)GetDbValue("Option3", typeof(int)));
                    // The row stays detached until Rows.Add below, so a continue drops it without
                    // writing anything.
                    row = dataTable.NewRow();

                    szTemp = (string)GetDbValue("Kanalname", typeof(string));
                    progDlg.lblConvert.Text = "Konvertiere Kanal: " + szTemp;
                    // The PID is taken before the device and interface checks, so a row skipped at
                    // either check still uses up a number.
                    lastPid = CreateItemPID(lastPid);
                    row["PID"] = lastPid;
                    row["GeraeteFamilie"] = DevFamily;
                    DevCode = GetCodeFromDeviceString((string)GetDbValue("Gerät", typeof(string)));
                    // 99 is the value GetCodeFromDeviceString returns when the device name matches
                    // none of its entries.
                    if (DevCode == 99)
                        continue;		// kein gültiger Typ daher nicht aufnehmen
                    row["GeraeteCodierung"] = DevCode;
                    Adr = (short)GetDbValue("Adresse", typeof(short));
                    row["Adresse"] = Adr;

                    // Empty or NULL interface numbers become 0 in GetDbValue, so such rows are
                    // skipped along with negative ones.
                    int IfcNr = Convert.ToInt16(GetDbValue("Interfacenummer", typeof(short)));
                    if (IfcNr <= 0) continue;

                    // Family 10 with an arithmetic interface puts every item on that interface.
                    // Other rows keep only the low four bits of the source number, so 18 (0x12)
                    // becomes 2.
                    if (DevFamily == 10 && bArithIfc > 0)
                    {
                        row["Interfacenummer"] = bArithIfc;
                    }
                    else
                    {
                        row["Interfacenummer"] = (byte)((short)GetDbValue("Interfacenummer", typeof(short)) & 0x000F);
                    }
                    row["Einheit"] = (string)GetDbValue("Einheit", typeof(string));
                    row["Beschreibung"] = (string)GetDbValue("Beschreibung", typeof(string));

                    // Default layout for families without a branch below: block number, function
                    // number and the Code column parsed as hex by
                    // UTILS.GetShortValueFromHexString.
                    itemParams[0] = (uint)(short)GetDbValue("Funktionsblocknummer", typeof(short));
                    itemParams[1] = (uint)(short)GetDbValue("Funktionsnummer", typeof(short));
                    string szCode = (string)GetDbValue("Code", typeof(string));
                    itemParams[2] = (uint)UTILS.GetShortValueFromHexString(szCode);
                    // The bit number later becomes BitNr; any value above 0 forces canonical type
                    // 12 at the end of the row.
                    x = (short)GetDbValue("Bit", typeof(short));

                    paramsByType[0] = (uint)(int)GetDbValue("Option1", typeof(int));
                    paramsByType[1] = (uint)(int)GetDbValue("Option2", typeof(int));
                    paramsByType[2] = (uint)(int)GetDbValue("Option3", typeof(int));
                    // Family 0 sets the canonical type itself and so overrides the Option3-derived
                    // value. Codes from 0xB1 upward split Option2: 105 gives parameter 4 = 1,
                    // parameter 5 = 5 and type 4, while 40 gives 0, 40 and type 8. Codes below
                    // 0xB1 always give 0, 0 and type 8.
                    if (DevFamily == 0)
                    {
                        if ((uint)UTILS.GetShortValueFromHexString(szCode) >= 0xB1)
                        {
                            if (paramsByType[1] >= 100)
                            {
                                itemParams[3] = 1;  // ASCI
                                itemParams[4] = paramsByType[1] - 100;
                                canonialType = 4;
                            }
                            else
                            {
                                itemParams[3] = 0;  // DIGITAL
                                itemParams[4] = paramsByType[1];
                                canonialType = 8;
                            }
                        }
                        else
                        {
                            itemParams[3] = 0;  // DIGITAL
                            itemParams[4] = 0;
                            canonialType = 8;
                        }
                    }
                    else if (DevFamily == 5)
                    {
                        // Block number goes to the high byte and function number to the low byte:
                        // block 2 and function 7 give 0x207 = 519. The function number is masked
                        // to 8 bits, while the block number is not.
                        itemParams[0] = (itemParams[0] << 8) + (itemParams[1] & 0xFF);
                        itemParams[1] = (uint)(short)GetDbValue("ReadCode", typeof(short));
                        itemParams[2] = (uint)(short)GetDbValue("WriteCode", typeof(short));
                        itemParams[3] = (uint)(short)GetDbValue("Format", typeof(short));
                        itemParams[4] = (uint)(byte)GetDbValue("NoDec", typeof(byte));
                        // Format decides the type: 0 gives 0, 1 gives 4 without decimals and 8
                        // with decimals (NoDec 2 gives 8), and anything above 1 gives 8.
                        if (itemParams[3] == 0)	// BOOL
                            canonialType = 0;
                        if (itemParams[3] == 1)	// FLOAT
                            canonialType = (itemParams[4] == 0) ? 4u : 8u;
                        if (itemParams[3] > 1)	// STRING
                            canonialType = 8;
                        // A nonzero ReadCode resets the rights to 1; a nonzero WriteCode then adds
                        // 2. When ReadCode is 0, the value carried from the previous row gets the
                        // write bit.
                        if (itemParams[1] > 0)	// Read Access
                            accessRights = 1;
                        if (itemParams[2] > 0)	// Write Access
                            accessRights |= 2;
                    }
                    else if (DevFamily == 9)
                    {
                        // Family 9 reads block and function numbers as text and builds a
                        // four-digit decimal BBFF. A one-character value is padded with "0" on the
                        // left, so block "3" and function "12" give 300 + 12 = 312.
                        string szBlockNr = (string)GetDbValue("Funktionsblocknummer", typeof(string)),
                           szFctrNr = (string)GetDbValue("Funktionsnummer", typeof(string));
                        uint uiTemp = 0;

                        // Char.GetNumericValue returns -1 for a non-digit, and converting -1 to
                        // UInt32 throws. Such a row is reported by the catch below and not
                        // written. Text longer than two characters contributes only its first two
                        // digits, so "123" counts as 12.
                        if (!String.IsNullOrEmpty(szFctrNr))
                        {
                            szFctrNr = (szFctrNr.Length == 1) ? "0" + szFctrNr : szFctrNr;
                            uiTemp += 10 * Convert.ToUInt32(Char.GetNumericValue(szFctrNr, 0));
                            uiTemp += Convert.ToUInt32(Char.GetNumericValue(szFctrNr, 1));
                        }
                        if (!String.IsNullOrEmpty(szBlockNr))
                        {
                            szBlockNr = (szBlockNr.Length == 1) ? "0" + szBlockNr : szBlockNr;
                            uiTemp += 1000 * Convert.ToUInt32(Char.GetNumericValue(szBlockNr, 0));
                            uiTemp += 100 * Convert.ToUInt32(Char.GetNumericValue(szBlockNr, 1));
                        }

                        itemParams[0] = uiTemp;
                        itemParams[1] = 0;
                        // Option1 becomes parameter 4. Bit values 0, 1 and 2 map to rights 1, 2
                        // and 3; any other value leaves the rights unchanged.
                        itemParams[3] = paramsByType[0];
                        itemParams[4] = 0;
                        if (x == 0)
                            accessRights = 1;
                        else if (x == 1)
                            accessRights = 2;
                        else if (x == 2)
                            accessRights = 3;

                        // For family 9 the Code value replaces the bit number and parameter 3 is
                        // cleared. Codes above 32767 make Convert.ToInt16 throw and fail the row.
                        x = Convert.ToInt16(itemParams[2]);
                        itemParams[2] = 0;
                    }
                    else if (DevFamily == 11)
                    {
                        // Same block/function packing as family 5, but only ReadCode is used and
                        // the rights are not touched.
                        itemParams[0] = (itemParams[0] << 8) + (itemParams[1] & 0xFF);
                        itemParams[1] = (uint)(short)GetDbValue("ReadCode", typeof(short));
                        itemParams[2] = 0;
                        itemParams[3] = paramsByType[0];
                        itemParams[4] = 0;
                    }

                    row["DeviceParameter1"] = (uint)itemParams[0];
                    row["DeviceParameter2"] = (uint)itemParams[1];
                    row["DeviceParameter3"] = (uint)itemParams[2];
                    row["DeviceParameter4"] = (uint)itemParams[3];
                    row["DeviceParameter5"] = (uint)itemParams[4];

                    row["BitNr"] = x;
                    row["Accessrights"] = (short)accessRights;
                    // Any bit number above 0 overrides every earlier canonical type decision with
                    // 12.
                    canonialType = (x > 0) ? 12u : canonialType;
                    row["CanonialType"] = (short)canonialType;
                    // The source interval is in seconds and is stored as whole milliseconds,
                    // truncated: 2.5 gives 2500 and 0.0015 gives 1.
                    float fIntervall = (float)GetDbValue("Intervall", typeof(float));
                    row["Intervall"] = (int)(1000 * fIntervall);
                    row["LowScale"] = (double)GetDbValue("Skalierung 0%", typeof(double));
                    row["HighScale"] = (double)GetDbValue("Skalierung 100%", typeof(double));
                    // The instrument range is widened to at least ±9999.9. LowScale -50 gives
                    // -9999.9, while LowScale -20000 is kept, and likewise for HighScale at the
                    // top.
                    row["LowInstrumentRange"] = ((double)row["LowScale"] > -9999.9) ? -9999.9D : row["LowScale"];
                    row["HighInstrumentRange"] = ((double)row["HighScale"] < 9999.9) ? 9999.9D : row["HighScale"];
                    row["SkalenUrsprung"] = (double)GetDbValue("SkalenUrsprung", typeof(double));
                    row["AutomatischeSkalierung"] = (bool)GetDbValue("Automatische Skalierung", typeof(bool));
                    row["Nachkommastellen"] = (byte)GetDbValue("Nachkommastellen", typeof(byte));
                    row["FormelAktivieren"] = (bool)GetDbValue("Formel akivieren", typeof(bool));
                    row["Formel"] = (string)GetDbValue("Formel", typeof(string));
                    row["PELRAVELFunktionAktivieren"] = false;
                    row["PELRAVELFunktion"] = "";
                    row["ContactOpenLabel"] = "";
                    row["ContactCloseLabel"] = "";
                    // HiHi and LoLo limits sit at the instrument range ends and are disabled; only
                    // the Hi and Lo limits come from the source.
                    row["LimitHiHi"] = row["HighInstrumentRange"];
                    row["LimitHiHiAktivieren"] = false;
                    row["AlarmtextHiHi"] = "";
                    row["HiHiAlrBit"] = 0;
                    row["LimitHi"] = (double)GetDbValue("Grafikgrenzwert oben", typeof(double));
                    row["LimitHiAktivieren"] = (bool)GetDbValue("GRGWoben aktivieren", typeof(bool));
                    row["AlarmtextHi"] = (string)GetDbValue("Alarmtext oben", typeof(string));
                    row["HiAlrBit"] = (short)GetDbValue("HighAlrBit", typeof(short));
                    row["LimitLoLo"] = row["LowInstrumentRange"];
                    row["LimitLoLoAktivieren"] = false;
                    row["AlarmtextLoLo"] = "";
                    row["LoLoAlrBit"] = 0;
                    row["LimitLo"] = (double)GetDbValue("Grafikgrenzwert unten", typeof(double));
                    row["LimitLoAktivieren"] = (bool)GetDbValue("GRGWunten aktivieren", typeof(bool));
                    // The lower alarm text is written to AlarmtextLo.
                    row["AlarmtextLo"] = (string)GetDbValue("Alarmtext unten", typeof(string));
                    row["LoAlrBit"] = (short)GetDbValue("LowAlrBit", typeof(short));
                    // The default value is 0 for type 12 and HighScale otherwise, so it relies on
                    // HighScale having been set above.
                    row["Defaultwert"] = (canonialType == 12 ? 0D : (double)row["HighScale"]);
                    row["Softwarealarme"] = (bool)GetDbValue("Softwarealarme", typeof(bool));
                    row["Datenreduktion"] = (double)GetDbValue("Datenreduktion", typeof(double));
                    row["Alarmhysterese"] = 0.1D;
                    row["FreigabeKanal"] = (string)GetDbValue("FreigabeKanal", typeof(string));
                    row["FreigabeBedingung"] = (string)GetDbValue("FreigabeBedingung", typeof(string));

                    // With softwareType 0 the group and disabled flag are copied and the channel
                    // name is the item name. Otherwise the item is disabled without a group, and
                    // the name gets "./" in front. Its hierarchy becomes the family name plus
                    // "/IFC3/ADR07" for interface 3 and address 7.
                    if (softwareType == 0)
                    {
                        string szGrp = (string)GetDbValue("Historiengruppe", typeof(string));
                        row["Historiengruppe"] = szGrp;
                        row["Deaktiviert"] = (bool)GetDbValue("Deaktiviert", typeof(bool));
                        row["OpcItem"] = true;
                        row["Itemname"] = szTemp;
                    }
                    else
                    {
                        row["Historiengruppe"] = "";
                        row["Deaktiviert"] = true;
                        row["OpcItem"] = true;
                        byte ifcNr = (byte)row["Interfacenummer"];
                        row["Itemname"] = "./" + szTemp;
                        row["Hierachie"] = IFCTYPE.GetFamilyName(DevFamily)
                            + "/IFC" + ifcNr.ToString("0") + "/ADR" + Adr.ToString("00");
                    }

                    row["InViewerVisible"] = true;
                    // Only items whose rights include the write bit (2) get ViewerSendType 0;
                    // read-only items get -1.
                    if ((accessRights & 2) == 2)
                        row["ViewerSendType"] = 0;
                    else
                        row["ViewerSendType"] = -1;
                    row["ViewerSendData"] = "";

                    // Both timestamps are stored as text in the fixed dd.MM.yyyy HH:mm:ss format,
                    // independent of the current culture.
                    row["Created"] = DateTime.Now.ToString(@"dd.MM.yyyy HH:mm:ss");
                    row["LastModified"] = DateTime.Now.ToString(@"dd.MM.yyyy HH:mm:ss");

                    // Each row is inserted by its own Update call. Clearing the table afterwards
                    // keeps it at one row, so the next Update sees only the next row.
                    dataSet.Tables[0].Rows.Add(row);
                    dbAdpt.Update(dataSet, "Items");
                    dataSet.Tables[0].Rows.Clear();
                    // The bar wraps instead of stopping. With Step 10 and Maximum 100 it goes 90,
                    // 100, then back to 10, because the row count is not known in advance.
                    if ((progressPos + progDlg.progressBar1.Step) <= progDlg.progressBar1.Maximum)
                        progressPos += progDlg.progressBar1.Step;
                    else
                        progressPos = progDlg.progressBar1.Step;
                    progDlg.progressBar1.Value = progressPos;
                }
                catch (Exception ex)
                {
                    // A failed row closes the dialog and shows the error. The pending row is
                    // cleared so it is not retried by the next Update, and the loop carries on
                    // with the next source row.
                    progDlg.Close();
                    MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (dataSet != null)
                        dataSet.Tables[0].Rows.Clear();
                }
            }

            progDlg.Close();
            // Letzte Pid abspeichern
            SaveLastPid(lastPid, conn1);
            if (conn != null)
                if (conn.State == ConnectionState.Open)
                    conn.Close();	// ado Datenbank schließen

            if (conn1 != null)
                if (conn1.State == ConnectionState.Open)
                    conn1.Close();	// Access Datenbank schließen

            dbAdpt = null;
            conn1 = null;
            conn = null;
        }

        /// <summary>
        /// Copies the source device rows into Devices and marks each used interface in bIfcNr,
        /// where index n-1 stands for interface n. For family 0 it may rewrite entries of ifcTypes.
        /// Returns the interface number chosen for family 10, or 0 when setup failed or no family
        /// 10 row was written. The arrays are changed in place; ref only allows the caller's
        /// variables to be replaced.
        /// </summary>
        public byte ConvertDeviceTable(string szCmdOldDB, short DevFamily, ref bool[] bIfcNr, ref byte[] ifcTypes)
        {
            OleDbConnection conn;
            OleDbConnection conn1;
            OleDbDataAdapter dbAdpt;
            OleDbCommand dbCmd = null;
            DataSet dataSet = new DataSet();
            DataTable dataTable = null;
            DataRow row = null;
            OleDbCommandBuilder cmd = null;
            short DevCode = 0;
            short IfcNr;
            ConvertProgress progDlg;
            int progressPos = 0;
            short Adr = 0;
            byte NewIfcNr = 0;

            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Source);
            conn1 = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Destination + ";User ID=Admin;Password=");
            dbAdpt = new OleDbDataAdapter();
            try
            {
                conn.Open();
                conn1.Open();
                dbAdpt = new OleDbDataAdapter("Select * From Devices", conn1);

                dbCmd = new OleDbCommand(szCmdOldDB, conn);
                m_Reader = dbCmd.ExecuteReader();

                cmd = new OleDbCommandBuilder(dbAdpt);
                dbAdpt.InsertCommand = cmd.GetInsertCommand();

                dbAdpt.Fill(dataSet, "Devices");
                dataSet.Clear();
                dataTable = dataSet.Tables["Devices"];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                if (conn != null)
                    if (conn.State == ConnectionState.Open)
                        conn.Close();	// ado Datenbank schließen

                if (conn1 != null)
                    if (conn1.State == ConnectionState.Open)
                        conn1.Close();	// Access Datenbank schließen

                return 0;
            }

            progDlg = new ConvertProgress(m_CultureString);
            progDlg.lblConvert.Text = "";
            progDlg.progressBar1.Value = 0;
            progDlg.Show();

            while (m_Reader.Read())
            {
                try
                {
                    row = dataTable.NewRow();

                    Adr = (short)GetDbValue("Adresse", typeof(short));
                    progDlg.lblConvert.Text = "Konvertiere Adresse: " + Adr.ToString();
                    row["Adresse"] = Adr;
                    IfcNr = Convert.ToInt16(GetDbValue("Interfacenummer", typeof(short)));

                    // Rows with an interface number of 0 or less are skipped before any interface
                    // slot is marked.
                    if (IfcNr <= 0) continue;
                    // Family 10 chooses one interface number on its first valid row and reuses it
                    // for all later rows. The source number is taken if its slot is free;
                    // otherwise the first free slot is claimed. With slots 1 and 2 used and source
                    // 1, the result is 3. The test IfcNr < Length means the last slot is never
                    // taken directly from the source number.
                    if (DevFamily == 10)
                    {
                        if (NewIfcNr <= 0)
                        {
                            if ((IfcNr > 0) && (IfcNr < bIfcNr.Length) && (!bIfcNr[IfcNr - 1]))
                                NewIfcNr = Convert.ToByte(IfcNr);
                            else
                            {
                                for (int i = 0; i < bIfcNr.Length; i++)
                                {
                                    if (!bIfcNr[i])
                                    {
                                        NewIfcNr = Convert.ToByte(i + 1);
                                        bIfcNr[i] = true;
                                        break;
                                    }
                                }
                                // If every slot is taken, the source number is used even though
                                // its slot is already marked.
                                if (NewIfcNr <= 0)
                                    NewIfcNr = Convert.ToByte(IfcNr);
                            }
                        }
                        row["Interfacenummer"] = NewIfcNr;
                        // A chosen number beyond the array length throws here and the row is
                        // reported by the catch below.
                        bIfcNr[NewIfcNr - 1] = true;
                    }
                    else
                    {
                        // Other families store the low nibble, but mark the slot of the full
                        // source number, so 18 becomes interface 2 while slot 18 is marked.
                        row["Interfacenummer"] = (byte)((short)GetDbValue("Interfacenummer", typeof(short)) & 0x000F);
                        bIfcNr[IfcNr - 1] = true;
                        // For family 0, an interface that GetProtokoll classified as 9 (PROFIBUS)
                        // is retyped to 4 for ConvertIniDatei.
                        if (DevFamily == 0 && ifcTypes[IfcNr - 1] == 9)
                            ifcTypes[IfcNr - 1] = 4;
                    }

                    row["GeraeteBeschreibung"] = (string)GetDbValue("DevBeschreibung", typeof(string));
                    row["GeraeteFamilie"] = DevFamily;
                    // The interface slot was already marked above, so an unknown device still
                    // leaves its interface flagged as used.
                    DevCode = GetCodeFromDeviceString((string)GetDbValue("Gerät", typeof(string)));
                    if (DevCode == 99)
                        continue;		  // kein gültiger Typ daher nicht aufnehmen
                    row["GeraeteCodierung"] = DevCode;

                    dataSet.Tables[0].Rows.Add(row);
                    // The table is not cleared here: Update accepts each inserted row, so the next
                    // Update does not insert it again.
                    dbAdpt.Update(dataSet, "Devices");

                    if ((progressPos + progDlg.progressBar1.Step) <= progDlg.progressBar1.Maximum)
                        progressPos += progDlg.progressBar1.Step;
                    else
                        progressPos = progDlg.progressBar1.Step;
                    progDlg.progressBar1.Value = progressPos;
                }
                catch (Exception ex)
                {
                    progDlg.Close();
                    MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (dataSet != null)
                        dataSet.Tables[0].Rows.Clear();
                }
            }
            if (progDlg != null)
                progDlg.Dispose();

            if (conn != null)
                if (conn.State == ConnectionState.Open)
                    conn.Close();	// ado Datenbank schließen

            if (conn1 != null)
                if (conn1.State == ConnectionState.Open)
                    conn1.Close();	// Access Datenbank schließen

            dbAdpt = null;
            conn1 = null;
            conn = null;

            // Still 0 unless a family 10 row got past the interface check; the caller can pass
            // this value as bArithIfc.
            return NewIfcNr;
        }

        /// <summary>
        /// Copies the source history groups into HisGroups, one inserted row per source row, with
        /// the same setup, progress and per-row error handling as the other table conversions.
        /// </summary>
        public void ConvertHisgroupTable(string szCmdOldDB)
        {
            OleDbConnection conn;
            OleDbConnection conn1;
            OleDbDataAdapter dbAdpt;
            OleDbCommand dbCmd = null;
            DataSet dataSet = new DataSet();
            DataTable dataTable = null;
            DataRow row = null;
            OleDbCommandBuilder cmd = null;
            uint dwTimer;
            uint dwYears, dwHour, dwMins;

            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Source);
            conn1 = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Destination + ";User ID=Admin;Password=");
            dbAdpt = new OleDbDataAdapter();
            try
            {
                conn.Open();
                conn1.Open();
                dbAdpt = new OleDbDataAdapter("Select * From HisGroups", conn1);

                dbCmd = new OleDbCommand(szCmdOldDB, conn);
                m_Reader = dbCmd.ExecuteReader();

                cmd = new OleDbCommandBuilder(dbAdpt);
                dbAdpt.InsertCommand = cmd.GetInsertCommand();

                dbAdpt.Fill(dataSet, "HisGroups");
                dataSet.Clear();
                dataTable = dataSet.Tables["HisGroups"];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                if (conn != null)
                    if (conn.State == ConnectionState.Open)
                        conn.Close();	// ado Datenbank schließen

                if (conn1 != null)
                    if (conn1.State == ConnectionState.Open)
                        conn1.Close();	// Access Datenbank schließen

                return;
            }

            ConvertProgress progDlg = new ConvertProgress(m_CultureString);
            progDlg.lblConvert.Text = "";
            progDlg.progressBar1.Value = 0;
            progDlg.Show();
            int progressPos = 0;
            string szDesc = "";

            while (m_Reader.Read())
            {
                try
                {
                    row = dataTable.NewRow();

                    szDesc = (string)GetDbValue("Historiengruppe", typeof(string));
                    progDlg.lblConvert.Text = "Konvertiere Gruppe: " + szDesc;
                    row["Historiengruppe"] = szDesc;
                    float fIntervall = (float)GetDbValue("Speicherintervall", typeof(float));
                    // Storage interval converted from seconds to milliseconds: 60 gives 60000.
                    row["Speicherintervall"] = (uint)(fIntervall * 1000);
                    row["Pfad"] = (string)GetDbValue("Pfad", typeof(string));
                    row["Ringspeicherfunktion"] = (bool)GetDbValue("Ringspeicherfunktion", typeof(bool));

                    // Storage depth is kept in whole days, rounded up: 3 days and 5 hours gives 4,
                    // and 3 days with no hours or minutes stays 3.
                    dwYears = (uint)(short)GetDbValue("Ringspeichergröße (Tage)", typeof(short));
                    dwHour = (uint)(short)GetDbValue("Ringspeichergröße (Stunden)", typeof(short));
                    dwMins = (uint)(short)GetDbValue("Ringspeichergröße (Minuten)", typeof(short));
                    if ((dwHour > 0) || (dwMins > 0))
                        dwYears++;

                    row["Speichertiefe"] = dwYears;

                    dwTimer = (uint)(short)GetDbValue("Freigabebit", typeof(short));
                    if (dwTimer == 998 || dwTimer == 999)
                        dwTimer = 0;
                    row["Freigabebit"] = 0;
                    row["ReadOnly"] = (bool)GetDbValue("ReadOnly", typeof(bool));

                    dataSet.Tables[0].Rows.Add(row);
                    // As in ConvertDeviceTable, Update accepts the inserted row, so rows are not
                    // cleared between iterations.
                    dbAdpt.Update(dataSet, "HisGroups");

                    if ((progressPos + progDlg.progressBar1.Step) <= progDlg.progressBar1.Maximum)
                        progressPos += progDlg.progressBar1.Step;
                    else
                        progressPos = progDlg.progressBar1.Step;
                    progDlg.progressBar1.Value = progressPos;
                }
                catch (Exception ex)
                {
                    progDlg.Close();
                    MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (progDlg != null)
                progDlg.Dispose();

            if (conn != null)
                if (conn.State == ConnectionState.Open)
                    conn.Close();	// ado Datenbank schließen

            if (conn1 != null)
                if (conn1.State == ConnectionState.Open)
                    conn1.Close();	// Access Datenbank schließen

            dbAdpt = null;
            conn1 = null;
            conn = null;
        }

        #region Internal-Functions
        /// <summary>
        /// Returns the named column of the current m_Reader row as a boxed value of the requested
        /// type, so callers can unbox it directly. It starts from the type's zero or "" default and
        /// replaces it with the column unless the column is DBNull. For example, NULL read as short
        /// gives 0, "12" read as short gives 12, and "" read as int gives 0.
        /// </summary>
        private object GetDbValue(string szDbItem, Type type)
        {
            object o = null;

            try
            {
                if (type == typeof(string))
                    o = "";
                else if (type == typeof(bool))
                    o = (bool)false;
                else if (type == typeof(byte))
                    o = (byte)0;
                else if (type == typeof(short))
                    o = (short)0;
                else if (type == typeof(int))
                    o = (int)0;
                else if (type == typeof(long))
                    o = (long)0;
                else if (type == typeof(float))
                    o = (float)0.0F;
                else if (type == typeof(double))
                    o = (double)0.0;

                // A missing column throws here, and the catch then returns the typed default.
                if (m_Reader[szDbItem].GetType() != typeof(DBNull))
                    o = m_Reader[szDbItem];

                // An empty string bound for a numeric or bool target becomes 0 first, because
                // Convert would throw on "".
                if (o.GetType() == typeof(string) && type != typeof(string) && o.ToString() == "")
                    o = (short)0;

                // Types not listed pass through unconverted.
                if (type == typeof(string))
                    o = Convert.ToString(o);
                else if (type == typeof(bool))
                    o = Convert.ToBoolean(o);
                else if (type == typeof(byte))
                    o = Convert.ToByte(o);
                else if (type == typeof(short))
                    o = Convert.ToInt16(o);
                else if (type == typeof(int))
                    o = Convert.ToInt32(o);
                else if (type == typeof(long))
                    o = Convert.ToInt64(o);
                else if (type == typeof(float))
                    o = Convert.ToSingle(o);
                else if (type == typeof(double))
                    o = Convert.ToDouble(o);
            }
            catch (Exception ex)
            {
                // After a conversion failure, o still holds the raw column value. The caller's
                // unboxing cast can then throw and is handled by the caller's row catch.
                MESSAGE.Exception(ex.Message);
                return o;
            }

            return o;
        }

        /// <summary>
        /// Returns the position of the device name in the list below, which is stored as
        /// GeraeteCodierung, so the order of the entries is the code mapping. Matching ignores case
        /// and surrounding spaces: " ks94 " gives 6. Any name containing MODBUS, such as
        /// "MODBUS-RTU", gives 11. Unknown names give 99.
        /// </summary>
        private short GetCodeFromDeviceString(string szDevice)
        {
            string[] szDevices = new string[]
			{
				"ARITHMETIK",
				"KS40",
				"KS4290",
				"KS50",
				"KS90",
				"KS92",
				"KS94",
				"KS98",
				"D280",
				"D380",
				"ICS90",
				"MODBUS",
				"HILSCHER",
                "OPCSERVER",
                "EGATE",
                "CANBUS"
			};

            string szDev = szDevice.ToUpper();
            int i = 0;

            szDev = szDev.Trim();
            i = szDev.IndexOf("MODBUS");
            if (i >= 0)
                szDev = "MODBUS";

            for (i = 0; i < szDevices.Length; i++)
            {
                if (szDev.CompareTo(szDevices[i]) == 0)
                    return (short)i;
            }
            return 99;
        }

        /// <summary>
        /// Translates the old Option3 type code into the canonical type code: 3 gives 5 and 8 gives
        /// 12. Code 6 and any unlisted code give 8, the same as code 0.
        /// </summary>
        private uint GetCanonialType(uint iOldType)
        {
            switch (iOldType)
            {
                case 0: // String
                    return 8;
                case 1: // Bool
                    return 1;
                case 2: // Short
                    return 3;
                case 3: // Float
                    return 5;
                case 4: // DWord
                    return 2;
                case 5: // Long
                    return 4;
                case 7: // BOOL_INVERT
                    return 9;
                case 8: // LONG_STRING
                    return 12;
                case 9: // WORD
                    return 11;
                default:
                    return 8;
            }
        }

        /// <summary>
        /// Rows are read in ascending LastPid order and each overwrites the result, so the largest
        /// value wins. An empty table gives 1, making the first new PID 2. The cast requires
        /// LastPid to be an Int32 column.
        /// </summary>
        private int GetLastPid(OleDbConnection conn)
        {
            int lastPid = 1;
            OleDbCommand cmd = new OleDbCommand("SELECT * FROM PID ORDER BY LastPid", conn);
            OleDbDataReader reader = cmd.ExecuteReader();

            if (reader != null)
            {
                while (reader.Read())
                {
                    lastPid = (int)reader["LastPid"];
                }
                reader.Close();
            }

            return lastPid;
        }

        /// <summary>
        /// Overwrites the first row in ascending order, which is the smallest LastPid when several
        /// rows exist. GetUpdateCommand needs the PID query to return a primary key or unique
        /// column. Exceptions from this method are not caught here.
        /// </summary>
        private void SaveLastPid(int lastPid, OleDbConnection conn)
        {
            OleDbDataAdapter dbAdpt;
            DataSet dataSet = new DataSet();
            DataTable dataTable = null;
            DataRow row = null;
            OleDbCommandBuilder cmd = null;

            // Updates the first row if there is one. When the table is empty, a new row is added.
            dbAdpt = new OleDbDataAdapter("SELECT * FROM PID ORDER BY LastPid", conn);
            cmd = new OleDbCommandBuilder(dbAdpt);
            dbAdpt.Fill(dataSet, "PID");
            dataTable = dataSet.Tables["PID"];
            if (dataTable.Rows.Count < 1)
                row = dataTable.NewRow();
            else row = dataTable.Rows[0];
            row["LastPid"] = lastPid;
            if (row.RowState == DataRowState.Detached)
                dataTable.Rows.Add(row);
            dbAdpt.UpdateCommand = cmd.GetUpdateCommand();
            dbAdpt.Update(dataSet, "PID");
        }

        /// <summary>
        /// Returns the next PID: a negative input is treated as 0, so -5 gives 1 and 41 gives 42.
        /// The assignment to oldPid has no effect outside the expression.
        /// </summary>
        private int CreateItemPID(int oldPid)
        { return (oldPid < 0 ? (oldPid = 0) : oldPid) + 1; }
        #endregion

        #region Convert DES-File

        /// <summary>
        /// Fills the destination Interfaces rows from the INTERFACE section of the INI file. Row n
        /// in Nr order gets the IFCn keys, by position rather than by the Nr value, for at most 32
        /// rows, and only interfaces with an ADAPTER entry are changed. COM port and Profibus
        /// settings follow. Any exception stops the rest and goes to MESSAGE.Exception; if it
        /// happens before the first Update, nothing is written.
        /// </summary>
        public void ConvertIniDatei(string szFile, byte bArithIfc, byte[] ifcTypes)
        {
            string szIFName;
            int intPos;
            string szTemp;

            string sSql = "SELECT * FROM Interfaces ORDER BY Nr";

            try
            {
                string sConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Destination + ";User ID=Admin;Password=";
                // The adapter gets a connection string, so it opens and closes its own connection
                // for Fill and Update.
                OleDbDataAdapter adpt = new OleDbDataAdapter(sSql, sConnection);
                DataTable table = new DataTable("Interfaces");
                OleDbCommandBuilder cmd = new OleDbCommandBuilder(adpt);
                // Only the INSERT is fetched explicitly; the attached command builder generates
                // the UPDATE used for the modified rows when Update runs.
                adpt.InsertCommand = cmd.GetInsertCommand();
                adpt.Fill(table);
                IniFile iniFile = new IniFile(szFile);

                // Alle Interfaces mit Parametern belegen
                for (short i = 1; (i <= 32) && (i <= table.Rows.Count); i++)
                {
                    byte bComPort = 1;
                    byte bIfcType = 0;
                    DataRow row = table.Rows[i - 1];

                    szIFName = ("IFC" + Convert.ToString(i) + "ADAPTER");

                    if (iniFile.ReadValue("INTERFACE", szIFName, "") != "")
                    {
                        // The port is the number after "COM", at most two characters: "COM3" gives
                        // 3 and "COM12 X" gives 12. A non-numeric remainder throws. TIMEOUT and
                        // RETRIES are read from the INI section named by the whole adapter value.
                        szTemp = iniFile.ReadValue("INTERFACE", szIFName, "COM1");
                        intPos = szTemp.IndexOf("COM");
                        if (intPos != -1)
                        {
                            string szPort = szTemp.Substring(intPos + 3);
                            if (szPort.Length > 1)
                                szPort = szPort.Substring(0, 2);
                            szPort = szPort.Trim();
                            bComPort = Convert.ToByte(szPort, 10);

                            if (iniFile.ReadValue(szTemp, "TIMEOUT", "") != "")
                                row["Timeout"] = Convert.ToInt16(iniFile.ReadValue(szTemp, "TIMEOUT", ""), 10);
                            if (iniFile.ReadValue(szTemp, "RETRIES", "") != "")
                                row["Retries"] = Convert.ToByte(iniFile.ReadValue(szTemp, "RETRIES", ""), 10);
                        }

                        szIFName = ("IFC" + Convert.ToString(i) + "PROT");
                        if (iniFile.ReadValue("INTERFACE", szIFName, "") != "")
                        {
                            // Protocol code from the PROT text. Because a differing value is
                            // replaced, the row always gets ifcTypes[i-1] unless this is the
                            // arithmetic interface, which gets 10. In that case the switch below
                            // still uses GetProtokoll's value.
                            bIfcType = GetProtokoll(iniFile.ReadValue("INTERFACE", szIFName, ""));
                            if (bArithIfc > 0 && bArithIfc == i)
                                row["Protokoll"] = (byte)10;	// Protocol
                            else
                            {
                                if (bIfcType != ifcTypes[i - 1])
                                    bIfcType = ifcTypes[i - 1];
                                row["Protokoll"] = bIfcType;	                            // Protocol
                            }
                        }

                        szIFName = ("IFC" + Convert.ToString(i) + "IPADDRESS");
                        if (iniFile.ReadValue("INTERFACE", szIFName, "") != "")
                        {
                            row["IpAdresse"] = iniFile.ReadValue("INTERFACE", szIFName, "");
                        }

                        szIFName = ("IFC" + Convert.ToString(i) + "PORT");
                        if (iniFile.ReadValue("INTERFACE", szIFName, "") != "")
                        {
                            row["Port"] = Convert.ToInt16(iniFile.ReadValue("INTERFACE", szIFName, ""), 10);
                        }

                        szIFName = ("IFC" + Convert.ToString(i) + "OPCSERVER");
                        if (iniFile.ReadValue("INTERFACE", szIFName, "") != "")
                        {
                            row["OPCserver"] = iniFile.ReadValue("INTERFACE", szIFName, "");
                        }

                        szIFName = ("IFC" + Convert.ToString(i) + "OPCNODE");
                        if (iniFile.ReadValue("INTERFACE", szIFName, "") != null)
                        {
                            row["OPCNode"] = iniFile.ReadValue("INTERFACE", szIFName, "");
                        }

                        // Without a PROT entry bIfcType stays 0 and the serial branch applies.
                        // bComPort stays 1 when the adapter text has no "COM".
                        switch (bIfcType)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 5:	// serielle Schnittstelle
                            {
                                // Serial protocols keep COM1 to COM19 as the port number; anything
                                // else falls back to 1.
                                if (bComPort > 0 && bComPort <= 19)
                                    row["Schnittstelle"] = bComPort;
                                else
                                    row["Schnittstelle"] = 1;
                                break;
                            }
                            case 3:
                            case 6:
                            case 8:
                            case 10:
                            case 11:
                            case 12:  // Ethernetinterface
                            {
                                // Network protocols store 0 as the port number.
                                row["Schnittstelle"] = 0;
                                break;
                            }
                            case 4:
                            case 7:
                            case 9:
                            {
                                // Types 4, 7 and 9 map adapter ports 41 to 44 onto 1 to 4, so
                                // COM42 gives 2; other values give 1.
                                if (bComPort >= 41 && bComPort <= 44)
                                    row["Schnittstelle"] = (byte)(bComPort - 40);
                                else
                                    row["Schnittstelle"] = 1;
                                break;
                            }
                            default:
                                row["Schnittstelle"] = 1;
                                break;
                        }
                    }
                }

                // Writes all modified Interfaces rows before the COM port and Profibus tables are
                // handled.
                adpt.Update(table);
                table.AcceptChanges();
                // Alle Comports mit Parametern belegen
                ConvertComportsFromIniDatei(sConnection, iniFile);
                // Alle Profibus-Ports mit Parametern belegen
                ConvertProfibusFromIniDatei(sConnection, iniFile);
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns a 32-entry array where entry n-1 holds the GetProtokoll code for IFCn. It is set
        /// only when both IFCnADAPTER and IFCnPROT are present and stays 0 otherwise. On an
        /// exception the entries filled so far are returned.
        /// </summary>
        public byte[] GetIfcTypesFromIniDatei(string szFile)
        {
            string szIFName;
            byte[] arTypes = new byte[32];

            try
            {
                IniFile iniFile = new IniFile(szFile);

                // Alle Interfaces mit Parametern belegen
                for (short i = 1; i <= 32; i++)
                {
                    byte bIfcType = 0;

                    szIFName = ("IFC" + Convert.ToString(i) + "ADAPTER");

                    if (iniFile.ReadValue("INTERFACE", szIFName, "") != "")
                    {
                        szIFName = ("IFC" + Convert.ToString(i) + "PROT");
                        if (iniFile.ReadValue("INTERFACE", szIFName, "") != "")
                        {
                            bIfcType = GetProtokoll(iniFile.ReadValue("INTERFACE", szIFName, ""));
                            arTypes[i - 1] = bIfcType;	// Protocol
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }

            return arTypes;
        }

        /// <summary>
        /// Copies BAUD, PARITY, DATABITS and STOPBITS from INI sections COM1 to COM8 onto the first
        /// eight Comports rows in ComPort order, matched by position. Keys that are missing leave
        /// the column unchanged.
        /// </summary>
        private void ConvertComportsFromIniDatei(string conn, IniFile iniFile)
        {
            string szComPortName = "";
            string sSql = "SELECT * FROM Comports ORDER BY ComPort";

            try
            {
                OleDbDataAdapter adpt = new OleDbDataAdapter(sSql, conn);
                DataTable table = new DataTable("Comports");
                OleDbCommandBuilder cmd = new OleDbCommandBuilder(adpt);
                adpt.InsertCommand = cmd.GetInsertCommand();
                adpt.Fill(table);
                
                // Alle Comports mit Parametern belegen
                for (short i = 1; (i <= 8) && (i <= table.Rows.Count); i++)
                {
                    DataRow row = table.Rows[i - 1];

                    szComPortName = ("COM" + Convert.ToString(i));
                    if (iniFile.ReadValue(szComPortName, "BAUD", "") != "")
                    {
                        row["Baudrate"] = Convert.ToInt32(iniFile.ReadValue(szComPortName, "BAUD", ""), 10);
                    }

                    if (iniFile.ReadValue(szComPortName, "PARITY", "") != "")
                    {
                        row["Parity"] = GetParity(iniFile.ReadValue(szComPortName, "PARITY", ""));
                    }

                    if (iniFile.ReadValue(szComPortName, "DATABITS", "") != "")
                    {
                        row["Datenbits"] = Convert.ToByte(iniFile.ReadValue(szComPortName, "DATABITS", ""), 10);
                    }

                    if (iniFile.ReadValue(szComPortName, "STOPBITS", "") != "")
                    {
                        // Stop bits are stored one lower than the INI value: 1 becomes 0 and 2
                        // becomes 1.
                        row["Stopbits"] = (byte)(Convert.ToByte(iniFile.ReadValue(szComPortName, "STOPBITS", ""), 10) - 1);
                    }
                }
                
                adpt.Update(table);
                table.AcceptChanges();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Copies the bus format, memory format and parameter offset for Profibus ports 1 to 4 from
        /// HILSCHER section keys ending in the port number. They go onto the first four Profibus
        /// rows in Nr order.
        /// </summary>
        private void ConvertProfibusFromIniDatei(string conn, IniFile iniFile)
        {
            string szIniSect;
            string sSql = "SELECT * FROM Profibus ORDER BY Nr";

            try
            {
                OleDbDataAdapter adpt = new OleDbDataAdapter(sSql, conn);
                DataTable table = new DataTable("Comports");
                OleDbCommandBuilder cmd = new OleDbCommandBuilder(adpt);
                adpt.InsertCommand = cmd.GetInsertCommand();
                adpt.Fill(table);                
                
                // Alle Profibus-Ports mit Parametern belegen
                for (short i = 1; (i <= 4) && (i <= table.Rows.Count); i++)
                {
                    DataRow row = table.Rows[i - 1];

                    szIniSect = ("HILSCHER_BUSFRM" + Convert.ToString(i));
                    if (iniFile.ReadValue("HILSCHER", szIniSect, "") != "")
                    {
                        row["Busformat"] = Convert.ToByte(iniFile.ReadValue("HILSCHER", szIniSect, "0"), 10);
                    }

                    szIniSect = ("HILSCHER_MEMFRM" + Convert.ToString(i));
                    if (iniFile.ReadValue("HILSCHER", szIniSect, "") != "")
                    {
                        row["Speicherformat"] = Convert.ToByte(iniFile.ReadValue("HILSCHER", szIniSect, "0"), 10);
                    }

                    szIniSect = ("HILSCHER_PARAOFFSET" + Convert.ToString(i));
                    if (iniFile.ReadValue("HILSCHER", szIniSect, "") != "")
                    {
                        row["Offset"] = Convert.ToInt16(iniFile.ReadValue("HILSCHER", szIniSect, "0"), 10);
                    }
                }
                
                adpt.Update(table);
                table.AcceptChanges();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Classifies protocol text by substring, with the first matching branch winning. "Modbus
        /// TCPIP" gives 8, "MODBUS ETHERNET TCPIP" also gives 8 because TCPIP is tested first, and
        /// "ISO1745 EXT" gives 2. Unrecognized text gives 0, the same as plain ISO1745.
        /// </summary>
        private byte GetProtokoll(string szProt)
        {
            byte bType = 0;
            string szTemp = szProt.Trim().ToUpper();

            if (szTemp.IndexOf("ISO1745") != -1)
            {
                bType = (0);
                if (szTemp.IndexOf("IQT") != -1)
                    bType = (1);
                else if (szTemp.IndexOf("EXT") != -1)
                    bType = (2);
                else if (szTemp.IndexOf("ETHERNET") != -1)
                    bType = (3);
            }
            else if (szTemp.IndexOf("MODBUS") != -1)
            {
                bType = (5);
                if (szTemp.IndexOf("TCPIP") != -1)
                    bType = (8);
                else if (szTemp.IndexOf("ETHERNET") != -1)
                    bType = (6);
                else if (szTemp.IndexOf("BUSKOPPLER") != -1)
                    bType = (7);
            }
            else if (szTemp.IndexOf("ARITHMET") != -1 || szTemp.IndexOf("MATHEMA") != -1)
            {
                bType = (10);
            }
            else if (szTemp.IndexOf("PROFIBUS") != -1)
            {
                bType = (9);
            }
            else if (szTemp.IndexOf("CANBUS") != -1)
            {
                bType = (11);
            }
            else if (szTemp.IndexOf("OPCSERVER") != -1)
            {
                bType = (12);
            }
            else if (szTemp.IndexOf("EGATE") != -1)
            {
                bType = (13);
            }

            return bType;
        }

        /// <summary>
        /// Maps a parity letter to its stored code: E gives 1, O gives 2 and N gives 0. Anything
        /// else, including empty text, gives 1.
        /// </summary>
        private byte GetParity(string szPar)
        {
            string szTemp = szPar.Trim().ToUpper();
            byte bSerPar = 1;

            if (szTemp.CompareTo("E") == 0)
                bSerPar = 1;
            else if (szTemp.CompareTo("O") == 0)
                bSerPar = 2;
            else if (szTemp.CompareTo("N") == 0)
                bSerPar = 0;

            return bSerPar;
        }

        #endregion

    }
}
