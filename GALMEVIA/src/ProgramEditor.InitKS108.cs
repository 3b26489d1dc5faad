/*
 * Loads one KS108 program generator and one of its recipes into the editor's state and combo
 * boxes, and holds the gradient helpers and default-segment setup that work on the segment arrays.
 * InitProgramEditorKS108 reads the generator row from the main database and resolves its data
 * directory. It fills SpurenKS108 with track metadata, then opens the generator's own recipe file
 * and loads the analog and digital segments into SegmASpurenKS108 and SegmDSpurenKS108, falling
 * back to InitDefaultSegments when no recipe is found. CalcGradient runs during that load and
 * reads the preceding segment, so segments must be filled in ascending order. The ISO1745 helpers
 * work on the separate SegmASpuren/SegmDSpuren arrays and scale by m_Gradient.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

using TordeVel;
using C1.Win.C1FlexGrid;
using System.Data.OleDb;
using System.Data;
using C1.Win.C1Chart;

using NorlaRel;

namespace GALMEVIA
{
  partial class ProgramEditor
  {
    #region Import/Export Zyklus ISO1745
    /// <summary>
    /// Returns the row index of the chosen generator in ProgrammgeberKS108, or -1 when the query
    /// fails, nothing matches or an exception occurs; exceptions are logged and shown in a message
    /// box rather than rethrown.
    /// </summary>
    private int InitProgramEditorKS108(string szProgram, string szProgrammer, DatabaseAccess db, short RezeptNr, int prevSelectedProgrammer)
    {
      string query = "SELECT * FROM ProgrammgeberKS108";
      DataTable table = null;
      int progIndexToSelect = -1;

      try
      {
        // alle Programmgeber mit allen Werten auslesen, die das Hauptprogramm aktuell verwaltet ...
        if (db.GetDataTable(ref table, query, "ProgrammgeberKS108"))
        {
          // A previous selection is reused only if it lies inside the cached name list; the loop
          // below is then skipped, so the list is not refreshed and szProgrammer is not matched.
          if (prevSelectedProgrammer >= 0 && m_ProgrammerKS108.Count > 0 && prevSelectedProgrammer < m_ProgrammerKS108.Count)
            progIndexToSelect = prevSelectedProgrammer;
          else
          {
            for (int i = 0; i < table.Rows.Count; i++)
            {
              DataRow r = table.Rows[i];
              string name = DBUTILS.GetDbValue("Programmer" + (i).ToString(), "Name", r);
              if (!m_ProgrammerKS108.Contains(name))
                m_ProgrammerKS108.Add(name);

              if (!String.IsNullOrEmpty(szProgrammer))
              {
                szProgrammer = szProgrammer.Trim();
                if (name == szProgrammer)
                  progIndexToSelect = i;
              }
            }
          }
          // Only a null szProgrammer falls back to the first generator; an empty or unmatched name
          // leaves -1, so no settings are loaded and the method returns -1.
          if (progIndexToSelect < 0 && szProgrammer == null && m_ProgrammerKS108.Count > 0)
          {
            progIndexToSelect = 0;
            szProgrammer = (string)m_ProgrammerKS108[0];
          }

          if (table.Rows.Count > 0 && progIndexToSelect >= 0 && progIndexToSelect < table.Rows.Count)
          {
            DataRow row = table.Rows[progIndexToSelect];
            // Each field is passed in as the first argument of GetDbValue, giving the type of the
            // value read from the row.
            m_nAnalogeSpuren = DBUTILS.GetDbValue(m_nAnalogeSpuren, "ATracks", row);
            m_nDigitaleSpuren = DBUTILS.GetDbValue(m_nDigitaleSpuren, "DTracks", row);
            m_ProgramPath = DBUTILS.GetDbValue(m_ProgramPath, "Directory", row);
            m_ProgramFile = DBUTILS.GetDbValue(m_ProgramFile, "DBFile", row);
            m_ProgID = DBUTILS.GetDbValue(m_ProgID, "Prog_ID", row);
            m_DeviceType = DEVICETYPE.KS108;
            m_nIfc = DBUTILS.GetDbValue(m_nIfc, "IfcNo", row);

            if (m_ProgramFile != null)
              m_ProgramFile = m_ProgramFile.Trim();

            if (m_ProgramPath != null)
              m_ProgramPath = m_ProgramPath.Trim();

            // Path resolution, in order: empty gives BaseDir\DataDir; ".\Progs" becomes BaseDir +
            // "\Progs"; a path containing ":\" is kept as absolute; one without a leading
            // backslash is appended to BaseDir with a separator; a leading backslash is kept
            // unchanged.
            if (m_ProgramPath == null || m_ProgramPath == "")
            {
              m_ProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
            }
            else if (m_ProgramPath.Substring(0, 2) == ".\\")
              m_ProgramPath = m_ConfigData.CnfData.szBaseDir + m_ProgramPath.Substring(1);
            else if (m_ProgramPath.IndexOf(":\\") != -1)
              m_ProgramPath = m_ProgramPath.Trim();
            else if (m_ProgramPath.Substring(0, 1) != "\\")
              m_ProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ProgramPath;


            // Track metadata goes into SpurenKS108 whether or not a recipe is loaded later; titles
            // read with an empty-text first argument, limits with 0, and the master-time flags
            // with true.
            SpurenKS108.AnalogTracks = m_nAnalogeSpuren;
            SpurenKS108.DigitalTracks = m_nDigitaleSpuren;
            SpurenKS108.A1Title = DBUTILS.GetDbValue("", "ATrack1Title", row);
            SpurenKS108.A1Unit = DBUTILS.GetDbValue("", "ATrack1Unit", row);
            SpurenKS108.A1Min = DBUTILS.GetDbValue(0f, "ATrack1Min", row);
            SpurenKS108.A1Max = DBUTILS.GetDbValue(0f, "ATrack1Max", row);
            SpurenKS108.A2Title = DBUTILS.GetDbValue("", "ATrack2Title", row);
            SpurenKS108.A2Unit = DBUTILS.GetDbValue("", "ATrack2Unit", row);
            SpurenKS108.A2UseMasterTime = DBUTILS.GetDbValue(true, "ATrack2TimeCol", row);
            SpurenKS108.A2Min = DBUTILS.GetDbValue(0f, "ATrack2Min", row);
            SpurenKS108.A2Max = DBUTILS.GetDbValue(0f, "ATrack2Max", row);
            SpurenKS108.A3Title = DBUTILS.GetDbValue("", "ATrack3Title", row);
            SpurenKS108.A3Unit = DBUTILS.GetDbValue("", "ATrack3Unit", row);
            SpurenKS108.A3UseMasterTime = DBUTILS.GetDbValue(true, "ATrack3TimeCol", row);
            SpurenKS108.A3Min = DBUTILS.GetDbValue(0f, "ATrack3Min", row);
            SpurenKS108.A3Max = DBUTILS.GetDbValue(0f, "ATrack3Max", row);
            SpurenKS108.A4Title = DBUTILS.GetDbValue("", "ATrack4Title", row);
            SpurenKS108.A4Unit = DBUTILS.GetDbValue("", "ATrack4Unit", row);
            SpurenKS108.A4UseMasterTime = DBUTILS.GetDbValue(true, "ATrack4TimeCol", row);
            SpurenKS108.A4Min = DBUTILS.GetDbValue(0f, "ATrack4Min", row);
            SpurenKS108.A4Max = DBUTILS.GetDbValue(0f, "ATrack4Max", row);
            SpurenKS108.D1Title = DBUTILS.GetDbValue("", "DTrack1Title", row);
            SpurenKS108.D2Title = DBUTILS.GetDbValue("", "DTrack2Title", row);
            SpurenKS108.D3Title = DBUTILS.GetDbValue("", "DTrack3Title", row);
            SpurenKS108.D4Title = DBUTILS.GetDbValue("", "DTrack4Title", row);
            SpurenKS108.D5Title = DBUTILS.GetDbValue("", "DTrack5Title", row);
            SpurenKS108.D6Title = DBUTILS.GetDbValue("", "DTrack6Title", row);
            SpurenKS108.D7Title = DBUTILS.GetDbValue("", "DTrack7Title", row);
            SpurenKS108.D8Title = DBUTILS.GetDbValue("", "DTrack8Title", row);
            SpurenKS108.D9Title = DBUTILS.GetDbValue("", "DTrack9Title", row);
            SpurenKS108.D10Title = DBUTILS.GetDbValue("", "DTrack10Title", row);
            SpurenKS108.D11Title = DBUTILS.GetDbValue("", "DTrack11Title", row);
            SpurenKS108.D12Title = DBUTILS.GetDbValue("", "DTrack12Title", row);
            SpurenKS108.D13Title = DBUTILS.GetDbValue("", "DTrack13Title", row);
            SpurenKS108.D14Title = DBUTILS.GetDbValue("", "DTrack14Title", row);
            SpurenKS108.D15Title = DBUTILS.GetDbValue("", "DTrack15Title", row);
            SpurenKS108.D16Title = DBUTILS.GetDbValue("", "DTrack16Title", row);
            SpurenKS108.RecDir = DBUTILS.GetDbValue("PROGRAMMER", "KS108Directory", row);
            SpurenKS108.Path = m_ProgramPath;
            SpurenKS108.FileName = m_ProgramFile;

            // The recipe file is only opened when the generator has at least one analog or digital
            // track; otherwise the segment arrays are left as they were.
            if ((m_nAnalogeSpuren + m_nDigitaleSpuren) > 0)
            {
              string szProgName = "";
              bool bDefaultRecipe = false;
              DBFILE dbFile = new DBFILE();
              dbFile.FileName = m_ProgramFile;
              dbFile.Path = m_ProgramPath;
              dbFile.ExecutingAssembly = System.Windows.Forms.Application.ExecutablePath;
              dbFile.BaseDir = m_ConfigData.CnfData.szBaseDir;
              dbFile.SubDir = m_ConfigData.CnfData.szDataDir;
              // The recipe database is located from the generator's file name and resolved path,
              // with the configured base and data directories and the ".cdb" extension.
              DatabaseAccess fileDb = new DatabaseAccess(dbFile, /*false*/ false, /*nVersion*/ 1, /*ProjectID*/ 0, m_CultureString, ".cdb");

              //Here we have to start, if till now no receipt was inserted...
              query = "SELECT * FROM SpurenKS108Analog WHERE SegmentNr = 0 ORDER BY ProgName";
              // Only SegmentNr = 0 rows are read here, so each recipe contributes one entry to the
              // name and number combo boxes.
              table = null;
              ProgramComboBox.Items.Clear();
              ProgramComboBox.Sorted = true;

              PNrComboBox.Items.Clear();
              PNrComboBox.Sorted = true;
              PNrComboBox.Visible = true;
              toolStripButtonNewRezept.Visible = true;

              if (fileDb.GetDataTable(ref table, query, "SpurenKS108Analog") && table != null)
              {
                // With an empty table a localized default name is shown and bDefaultRecipe is set,
                // which skips the segment load below and leads to InitDefaultSegments.
                if (table.Rows.Count <= 0)
                {
                  bDefaultRecipe = true;
                  szProgName = m_Res.GetString("DEFAULT_RECEIPENAME");
                  szProgName = szProgName.Trim();
                  SpurenKS108.Name = szProgName;
                  if (!ProgramComboBox.Items.Contains(szProgName))
                  {
                    ProgramComboBox.Items.Add(szProgName);
                    ProgramComboBox.SelectedIndex = 0;
                  }
                }
                else
                {
                  for (int i = 0; i < table.Rows.Count; i++)
                  {
                    row = table.Rows[i];
                    // The previous row's name is passed as the first argument, and Trim is applied
                    // to the result.
                    szProgName = DBUTILS.GetDbValue(szProgName, "ProgName", row);
                    szProgName = szProgName.Trim();
                    SpurenKS108.Name = szProgName;
                    if (!ProgramComboBox.Items.Contains(szProgName))
                      ProgramComboBox.Items.Add(szProgName);
                    // Recipe numbers are shown with three digits, so 7 becomes "007". The
                    // lookups below use the same format to find the entry again.
                    string rn = DBUTILS.GetDbValue((short)1, "RezeptNr", row).ToString("000");
                    if (!PNrComboBox.Items.Contains(rn))
                      PNrComboBox.Items.Add(rn);
                  }
                }
              }
              if (table != null) table.Dispose();
              table = null;

              if (ProgramComboBox.Items.Count > 0 && !bDefaultRecipe)
              {
                // The recipe is chosen by number first, then all recipes when no program name is
                // given, otherwise by name with single quotes doubled for the SQL literal.
                if (RezeptNr > 0)
                  query = "SELECT * FROM SpurenKS108Analog WHERE RezeptNr = " + RezeptNr.ToString() + " ORDER BY RezeptNr";
                else if (szProgram == null)
                  query = "SELECT * FROM SpurenKS108Analog ORDER BY RezeptNr,ProgName";
                else
                  query = "SELECT * FROM SpurenKS108Analog WHERE ProgName = '" + szProgram.Replace("'", "''") + "' ORDER BY RezeptNr";
                if (fileDb.GetDataTable(ref table, query, "SpurenKS108Analog"))
                {
                  if (table.Rows.Count > 0)
                  {
                    row = table.Rows[0];
                    szProgName = DBUTILS.GetDbValue(szProgName, "ProgName", row);
                    szProgName = szProgName.Trim();
                    short rezn = DBUTILS.GetDbValue((short)1, "RezeptNr", row);

                    // The first returned row fixes both name and recipe number; this filter limits
                    // the table to that one recipe, and sorting by SegmentNr makes the array
                    // column equal the segment's position.
                    query = "ProgName = '" + szProgName.Replace("'", "''") + "' AND RezeptNr = " + rezn.ToString();
                    if (!ProgramComboBox.Items.Contains(szProgName))
                      ProgramComboBox.Items.Add(szProgName);
                    int index = ProgramComboBox.Items.IndexOf(szProgName);
                    if (index >= 0 && ProgramComboBox.Items.Count > 0)
                      ProgramComboBox.SelectedIndex = index;

                    DataRow[] analogRows = table.Select(query, "SegmentNr");

                    // The segment count is the number of rows of that recipe, e.g. rows with
                    // SegmentNr 0..4 give 5 segments.
                    m_AnzSegmente = (short)analogRows.Length;
                    SegmASpurenKS108 = new SEGMENTKS108ANALOG[m_nAnalogeSpuren, m_AnzSegmente];
                    for (int i = 0; i < m_nAnalogeSpuren; i++)
                    {
                      for (int j = 0; j < m_AnzSegmente; j++)
                      {
                        // Every cell is prefilled so segments without data still carry a time,
                        // bandwidth and name; the last segment gets Type 8 and the others 0, which
                        // the database values below overwrite.
                        SegmASpurenKS108[i, j].SegmTime = -32000;
                        SegmASpurenKS108[i, j].BandW = -32000.0F;
                        if (j == m_AnzSegmente - 1) SegmASpurenKS108[i, j].Type = 8;
                        else SegmASpurenKS108[i, j].Type = 0;
                        SegmASpurenKS108[i, j].Name = "Segment" + j.ToString("0");
                      }
                    }

                    for (int i = 0; i < analogRows.Length; i++)
                    {
                      row = analogRows[i];
                      for (int j = 0; j < m_nAnalogeSpuren; j++)
                      {
                        // Row i becomes segment column i; track columns are numbered from 1, hence
                        // j + 1.
                        SegmASpurenKS108[j, i].SegmTime = DBUTILS.GetDbValue(0, GetATrackTimeString(j + 1), row);
                        SegmASpurenKS108[j, i].Type = DBUTILS.GetDbValue((short)0, GetATrackTypeString(j + 1), row);
                        SegmASpurenKS108[j, i].SetValue = DBUTILS.GetDbValue(0.0F, GetATrackSetvalString(j + 1), row);
                        // SetValue and SegmTime of this segment must be assigned before this line,
                        // and segment i - 1 was filled on the previous outer pass; e.g. set values
                        // 20 then 80 over time 120 give 60 / 120 * 60 = 30.
                        if (i > 0) SegmASpurenKS108[j, i].grad = CalcGradient(j, i);
                        SegmASpurenKS108[j, i].BandW = DBUTILS.GetDbValue(0f, GetATrackBandString(j + 1), row);
                        SegmASpurenKS108[j, i].Name = DBUTILS.GetDbValue("Segment" + i.ToString("0"), "SegmentName", row);
                      }
                    }

                    // The digital tracks use the same selection order as the analog query above.
                    if (RezeptNr > 0)
                      query = "SELECT * FROM SpurenKS108Digital WHERE RezeptNr = " + RezeptNr.ToString() + " ORDER BY RezeptNr";
                    else if (szProgram == null)
                      query = "SELECT * FROM SpurenKS108Digital ORDER BY RezeptNr,ProgName";
                    else
                      query = "SELECT * FROM SpurenKS108Digital WHERE ProgName = '" + szProgram.Replace("'", "''") + "' ORDER BY RezeptNr";
                    if (fileDb.GetDataTable(ref table, query, "SpurenKS108Digital"))
                    {
                      // When no digital rows exist the array stays empty, the fill loop is skipped
                      // and every digital cell keeps its prefilled times.
                      DataRow[] digiRows = new DataRow[0];
                      if (table.Rows.Count > 0)
                      {
                        row = table.Rows[0];
                        szProgName = DBUTILS.GetDbValue(szProgName, "ProgName", row);
                        szProgName = szProgName.Trim();
                        rezn = DBUTILS.GetDbValue((short)1, "RezeptNr", row);
                        query = "ProgName = '" + szProgName.Replace("'", "''") + "' AND RezeptNr = " + rezn.ToString();
                        digiRows = table.Select(query, "SegmentNr");
                      }

                      // The segment count becomes the larger of the analog and digital counts;
                      // e.g. 5 analog and 7 digital rows give 7, while SegmASpurenKS108 keeps the
                      // 5 columns it was allocated with.
                      m_AnzSegmente = Math.Max(m_AnzSegmente, (short)digiRows.Length);
                      SegmDSpurenKS108 = new SEGMENTKS108DIGITAL[m_nDigitaleSpuren, m_AnzSegmente];
                      for (int i = 0; i < m_nDigitaleSpuren; i++)
                        for (int j = 0; j < m_AnzSegmente; j++)
                        {
                          SegmDSpurenKS108[i, j].DTime = -32000;
                          SegmDSpurenKS108[i, j].OTime = -32000;
                        }

                      for (int i = 0; i < digiRows.Length; i++)
                      {
                        row = digiRows[i];
                        for (int j = 0; j < m_nDigitaleSpuren; j++)
                        {
                          SegmDSpurenKS108[j, i].DTime = DBUTILS.GetDbValue(0, GetDTrackDTimeString(j + 1), row);
                          SegmDSpurenKS108[j, i].OTime = DBUTILS.GetDbValue(0, GetDTrackOTimeString(j + 1), row);
                          SegmDSpurenKS108[j, i].SetValue = DBUTILS.GetDbValue((byte)0, GetDTrackSetvalString(j + 1), row);
                        }
                      }
                    }

                    // This runs on the table last filled, the digital result when its query ran,
                    // and on szProgName as last read, to find the recipe's first-segment rows.
                    query = "ProgName = '" + szProgName.Replace("'", "''") + "' AND SegmentNr = 0";
                    DataRow[] progRows = table.Select(query, "SegmentNr");

                    // Without a recipe number, the first of those rows whose three-digit number is
                    // in the combo box is selected; with one, its formatted number is looked up
                    // directly.
                    if (RezeptNr <= 0)
                      for (int i = 0; i < progRows.Length; ++i)
                      {
                        row = progRows[i];
                        string rezn2 = DBUTILS.GetDbValue((short)1, "RezeptNr", row).ToString("000");
                        index = PNrComboBox.Items.IndexOf(rezn2);
                        if (index >= 0 && index < PNrComboBox.Items.Count)
                        {
                          PNrComboBox.SelectedIndex = index;
                          break;
                        }
                      }
                    else
                    {
                      string rezn2 = RezeptNr.ToString("000");
                      index = PNrComboBox.Items.IndexOf(rezn2);
                      if (index >= 0 && index < PNrComboBox.Items.Count)
                        PNrComboBox.SelectedIndex = index;
                    }
                  }
                  else
                  {
                    // No matching recipe: the number list is cleared and both arrays are rebuilt
                    // with GBCYCLES_COL default segments.
                    PNrComboBox.Items.Clear();
                    InitDefaultSegments(GBCYCLES_COL);
                  }
                }
              }
              else
              {
                PNrComboBox.Items.Clear();
                InitDefaultSegments(GBCYCLES_COL);
              }
              // The recipe file is closed on every path that reached it without an exception.
              if (fileDb != null) fileDb.CloseDB();

            }
            // Toolbar labels are set from resources even when no recipe file was opened.
            toolStripLabel1.Text = m_Res.GetString("toolStripLabel1");
            toolStripLabel2.Text = m_Res.GetString("LBL_NO");
            toolStripLabel3.Text = m_Res.GetString("LBL_REZEPT");
          }
          return progIndexToSelect >= 0 ? progIndexToSelect : -1;
        }
      }
      catch (Exception e)
      {
        DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED2) Exception: " + e.Message);
        ShowMessage(e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      return -1;
    }

    /// <summary>
    /// Returns the set-value change from the previous segment divided by this segment's time and
    /// multiplied by 60; segment 0 and an unchanged set value give 0, and a time of zero or less
    /// gives positive infinity whatever the sign of the change.
    /// </summary>
    float CalcGradient(int spur, int segm)
    {
      if (segm == 0) return 0.0F;
      float setval = SegmASpurenKS108[spur, segm].SetValue - SegmASpurenKS108[spur, segm - 1].SetValue;
      if (setval == 0) return 0.0F;

      if (SegmASpurenKS108[spur, segm].SegmTime <= 0)
        return float.PositiveInfinity;

      return (setval / (float)SegmASpurenKS108[spur, segm].SegmTime * 60.0F);
    }

    /// <summary>
    /// Same as CalcGradient on SegmASpuren, but the factor follows m_Gradient: 0 gives 1, 1 gives
    /// 60, 2 gives 3600 and any other value 1.
    /// </summary>
    float CalcGradientISO1745(int spur, int segm)
    {
      if (segm == 0) return 0.0F;
      float setval = SegmASpuren[spur, segm].SetValue - SegmASpuren[spur, segm - 1].SetValue;
      if (setval == 0) return 0.0F;

      if (SegmASpuren[spur, segm].SegmTime <= 0)
        return float.PositiveInfinity;

      return (setval / (float)SegmASpuren[spur, segm].SegmTime * ((m_Gradient == 0) ? 1 : (m_Gradient == 1) ? 60 : (m_Gradient == 2) ? 3600 : 1));
    }

    /// <summary>
    /// Inverse of CalcGradientISO1745: time = change / gradient * factor, made positive and rounded
    /// by Convert.ToInt32; e.g. change 60, gradient 30, m_Gradient 1 gives 60 / 30 * 60 = 120.
    /// </summary>
    int CalcTimeFromGradientISO1745(int spur, int segm)
    {
      int result = -32000;
      // Upper limit 3599999, i.e. 3599 * 1000 + 999; larger results are clipped to it.
      int max = 3599 * 1000 + 999;
      try
      {
        // Segment 0 returns -32000, and an unchanged set value or a zero gradient keeps the stored
        // SegmTime.
        if (segm == 0) return -32000;
        float setval = SegmASpuren[spur, segm].SetValue - SegmASpuren[spur, segm - 1].SetValue;
        if (setval == 0) return SegmASpuren[spur, segm].SegmTime;
        if (SegmASpuren[spur, segm].grad == 0)
          return SegmASpuren[spur, segm].SegmTime;

        float dTime = setval / SegmASpuren[spur, segm].grad * ((m_Gradient == 0) ? 1 : (m_Gradient == 1) ? 60 : (m_Gradient == 2) ? 3600 : 1);
        result = Math.Abs(Convert.ToInt32(dTime));
        if (result > max) result = max;
      }
      catch (Exception e)
      {
        // A conversion overflow is logged only, and the method then returns -32000.
        DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, e.Message);
      }
      return result;
    }

    /// <summary>
    /// Rebuilds both KS108 arrays with nNoSegm segments: analog times 0, bandwidth -32000, Type 8
    /// on the last segment only, digital values and times 0; a count of 0 gives empty arrays.
    /// </summary>
    private void InitDefaultSegments(short nNoSegm)
    {
      m_AnzSegmente = nNoSegm;
      SegmASpurenKS108 = new SEGMENTKS108ANALOG[m_nAnalogeSpuren, m_AnzSegmente];
      SegmDSpurenKS108 = new SEGMENTKS108DIGITAL[m_nDigitaleSpuren, m_AnzSegmente];
      for (int i = 0; i < m_nAnalogeSpuren; i++)
      {
        for (int j = 0; j < m_AnzSegmente; j++)
        {
          SegmASpurenKS108[i, j].SegmTime = 0;
          SegmASpurenKS108[i, j].BandW = -32000.0F;
          SegmASpurenKS108[i, j].Type = (j < m_AnzSegmente - 1) ? (short)0 : (short)8;
          SegmASpurenKS108[i, j].Name = "Segment" + j.ToString("0");
        }
      }
      for (int i = 0; i < m_nDigitaleSpuren; i++)
        for (int j = 0; j < m_AnzSegmente; j++)
        {
          SegmDSpurenKS108[i, j].SetValue = 0;
          SegmDSpurenKS108[i, j].DTime = 0;
          SegmDSpurenKS108[i, j].OTime = 0;
        }
    }

    /// <summary>
    /// Rebuilds the ISO1745 arrays with noSegms segments, setting gradient and set value to 0 and
    /// SegmTime to -32000 on every analog and digital cell.
    /// </summary>
    private void Init1745DefaultSegments(short noSegms)
    {
      m_AnzSegmente = noSegms;
      SegmASpuren = new SEGMENT[m_nAnalogeSpuren, m_AnzSegmente];
      SegmDSpuren = new SEGMENT[m_nDigitaleSpuren, m_AnzSegmente];
      for (int i = 0; i < m_nAnalogeSpuren; i++)
      {
        for (int j = 0; j < m_AnzSegmente; j++)
        {
          SegmASpuren[i, j].grad = 0;
          SegmASpuren[i, j].SegmTime = -32000;
          SegmASpuren[i, j].SetValue = 0;
        }
      }
      for (int i = 0; i < m_nDigitaleSpuren; i++)
        for (int j = 0; j < m_AnzSegmente; j++)
        {
          SegmDSpuren[i, j].grad = 0;
          SegmDSpuren[i, j].SegmTime = -32000;
          SegmDSpuren[i, j].SetValue = 0;
        }
    }
    #endregion

  }
}
