/*
 * Reads KS108 recipes from a .cdb database through DatabaseAccess. GetRezepte opens a new
 * connection, keeps it in m_DB and returns one "NNN_ProgName" label per segment-0 row.
 * GetRezeptValues takes such a label, splits it at the first underscore and loads that recipe's
 * analog and digital segments into two-dimensional arrays. GetRezeptValues queries through the
 * m_DB left by GetRezepte, so GetRezepte has to run first, and both methods overwrite the shared
 * m_DT with every query. Exceptions go to MESSAGE.Exception and end as an empty list or 0.
 */
using System;
using TordeVel;
using System.Data;
using System.Collections;
using System.Windows.Forms;


namespace GALMEVIA
{
	/// <summary>
	/// Zusammenfassung für RezeptDbClass.
	/// </summary>
	internal class RezeptDbClass
	{
		private string m_CultureString = "de";

		private PELRAVELResources	m_Res;
		private	MSICONFIGSTRUCT	m_ConfigData;
		private DatabaseAccess	m_DB;
		private DataTable		m_DT;

		/// <summary>
		/// Constructor
		/// </summary>
		public RezeptDbClass(PELRAVELResources Res, MSICONFIGSTRUCT ConfigData, string CultureString)
		{
			m_Res = Res;
			m_ConfigData = ConfigData;
			m_CultureString = CultureString;
		}

		public ArrayList GetRezepte(string Path, string Filename)
		{
			string szITEM="";

			try
			{
				DBFILE	DBFile = new DBFILE();

				DBFile.FileName			= Filename;
				DBFile.Path				= Path;
				DBFile.ExecutingAssembly=System.Windows.Forms.Application.ExecutablePath;
				DBFile.BaseDir			= m_ConfigData.CnfData.szBaseDir;
				DBFile.SubDir			= m_ConfigData.CnfData.szDataDir;

				// The earlier connection is closed before the new one replaces it.
				if	(m_DB != null)
				{
					m_DB.CloseDB();
					m_DB = null;
				}

				m_DB	= new DatabaseAccess(DBFile, false, 1, 0, m_CultureString, ".cdb");

				// Only rows with SegmentNr 0 are read, one label each, sorted by ProgName.
				string SQL = "SELECT * FROM SpurenKS108Analog WHERE SegmentNr = 0 ORDER BY ProgName";
				m_DT	= null;
 
				if	((m_DB.GetDataTable(ref m_DT, SQL, "SpurenKS108Analog")) && (m_DT != null))
				{
					ArrayList	Rezepte;
					DataRow		r;

					Rezepte = new ArrayList();

					for(int i=0; i< m_DT.Rows.Count; i++)
					{
						r		 = m_DT.Rows[i];
						szITEM	 = DBUTILS.GetDbValue(szITEM, "ProgName", r);
						szITEM	 = szITEM.Trim();
						// RezeptNr is padded to three digits: RezeptNr 7 with ProgName "Oven "
						// gives "007_Oven", while 1234 keeps all four digits.
						string	szNr = DBUTILS.GetDbValue((short)1, "RezeptNr", r).ToString("000");
						Rezepte.Add(szNr + "_" +  szITEM);
					}

					return Rezepte;				
				}
			}
			catch (Exception E)
			{
				MESSAGE.Exception(E.Message);
			}

			return (new ArrayList());
		}


		/// <summary>
		/// Returns the number of analog segments, or 0 for a null, empty or underscore-free label,
		/// a non-numeric number, a recipe with no rows, or an exception.
		/// </summary>
		public short GetRezeptValues(ref SEGMENTKS108ANALOG[,] segmAnalog, ref SEGMENTKS108DIGITAL[,] segmDigital, string szRezept, short nAnzAnalog, short nAnzDigital)
		{
			try
			{
				short nSegmente=0;

				if	(szRezept==null)	return 0;
				if	(szRezept=="")		return 0;

				// Rezept-Nr und Name abtrennen
				// Erst mal die RezeptNr holen
				int nPos=szRezept.IndexOf("_");
				if	(nPos==-1)			return 0;

				string szNr, szName;
				szNr  =szRezept.Substring(0, nPos);
				// Splitting at the first underscore keeps later underscores in the name:
				// "007_Oven_A" gives number "007" and name "Oven_A".
				szName=szRezept.Substring(nPos+1);

				if	(szNr==null)	return 0;
				if	(szNr=="")		return 0;

				int nNr;
				// The number must parse as int before it is put into the SQL text.
				if	(!int.TryParse(szNr, out nNr))	return 0;
			
				string	SQL = "SELECT * FROM SpurenKS108Analog WHERE RezeptNr = " + szNr.Trim() + " ORDER BY RezeptNr";

				if	(m_DB.GetDataTable(ref m_DT, SQL, "SpurenKS108Analog"))
				{
					if	(m_DT.Rows.Count > 0)
					{
						// Einmal die Kurvenstücke in die Arrays schreiben
						// anschliessend Gradienten berechnen
						SQL = "ProgName = '" + szName.Replace("'", "''") + "' AND RezeptNr = " + szNr;
						DataRow[] rows = m_DT.Select(SQL, "SegmentNr");

						nSegmente = (short)rows.Length;		

						// Placeholder layout: last segment END, others RATE, times -32000; the
						// read loop below overwrites every slot, because nCount runs over all
						// nSegmente rows.
						segmAnalog	= new SEGMENTKS108ANALOG[nAnzAnalog, nSegmente];

						for	(int i=0; i<nAnzAnalog; i++)
						{
							for	(int k=0; k<nSegmente; k++)
							{
								segmAnalog[i,k].SegmTime = -32000;
								segmAnalog[i,k].BandW    = -32000;
								if	(k==nSegmente-1)
									 segmAnalog[i,k].Type = (short)KS108ANALOGSEGMENTTYPES.END;
								else segmAnalog[i,k].Type = (short)KS108ANALOGSEGMENTTYPES.RATE;
								segmAnalog[i,k].Name     = "Segment" + k.ToString("0");
							}
						}

						// Segmente einlesen
						int nCount=0;

						for	(int i=0; i<rows.Length; i++)
						{
							DataRow row = rows[i];

							for	(int nTrack=0; nTrack<nAnzAnalog; nTrack++)
							{
								segmAnalog[nTrack, nCount].SegmTime	 = DBUTILS.GetDbValue(0, GetATrackTimeString(nTrack+1), row);
								segmAnalog[nTrack, nCount].Type		 = DBUTILS.GetDbValue((short)0, GetATrackTypeString(nTrack+1), row);
								segmAnalog[nTrack, nCount].SetValue  = DBUTILS.GetDbValue(0.0f, GetATrackSetvalString(nTrack+1), row);

								// The gradient needs the previous segment's SetValue already in
								// the array and this segment's time and value just read, so it has
								// to follow them; segment 0 keeps grad 0.
								if	(i > 0)
									 segmAnalog[nTrack, nCount].grad = CalcGradient(nTrack, nCount, segmAnalog);

								segmAnalog[nTrack, nCount].BandW	= DBUTILS.GetDbValue(0.0f, GetATrackBandString(nTrack+1), row);
								segmAnalog[nTrack, nCount].Name		= DBUTILS.GetDbValue("Segment" + i.ToString("0"), "SegmentName", row);
							}

							nCount++;
						}

						// Digitalwerte laden
						SQL = "SELECT * FROM SpurenKS108Digital WHERE RezeptNr = " + szNr + " ORDER BY RezeptNr";

						if	(m_DB.GetDataTable(ref m_DT, SQL, "SpurenKS108Digital"))
						{
							// An empty digital table makes Rows[0] throw, which the catch reports,
							// and the method returns 0 even though segmAnalog was already
							// replaced.
							DataRow row		= m_DT.Rows[0];

							// Einmal die Kurvenstücke in die Arrays schreiben
							// anschliessend Gradienten berechnen
							SQL = "ProgName = '" + szName.Replace("'", "''") + "' AND RezeptNr = " + szNr;
							rows = m_DT.Select(SQL, "SegmentNr");

							// The digital arrays have at least as many segments as the analog
							// ones: 5 analog segments and 3 digital rows give 5 columns, and the
							// last two keep -32000 times and SetValue 0.
							short nDigSegmente=(short)System.Math.Max(nSegmente, rows.Length);

							segmDigital	= new SEGMENTKS108DIGITAL[nAnzDigital, nDigSegmente];
	
							for	(int i=0; i<nAnzDigital; i++)
							{
								for	(int k=0; k<nDigSegmente; k++)
								{
									segmDigital[i,k].DTime    = -32000;
									segmDigital[i,k].OTime    = -32000;
								}
							}

							// Segmente einlesen
							nCount=0;

							for	(int i=0; i<rows.Length; i++)
							{
								DataRow row1 = rows[i];

								for	(int nTrack=0; nTrack<nAnzDigital; nTrack++)
								{
									segmDigital[nTrack, nCount].DTime	  = DBUTILS.GetDbValue(0, GetDTrackDTimeString(nTrack+1), row1);
									segmDigital[nTrack, nCount].OTime	  = DBUTILS.GetDbValue(0, GetDTrackOTimeString(nTrack+1), row1);
									segmDigital[nTrack, nCount].SetValue  = DBUTILS.GetDbValue((byte)0, GetDTrackSetvalString(nTrack+1), row1);
								}

								nCount++;
							}
						}

						// The analog count is returned even when the digital query failed and
						// segmDigital was left unchanged.
						return nSegmente;
					}
				}
			}
			catch (Exception E)
			{
				MESSAGE.Exception(E.Message);
			}

			return 0;
		}

		// Column Strings
		private string GetATrackTimeString(int spur)
		{//Atrack1Time
			// Column names use 1-based track numbers while the arrays are 0-based, so array track
			// 0 reads Atrack1Time.
			return "Atrack" + spur.ToString() +"Time";
		}

		private string GetATrackTypeString(int spur)
		{
			return "Atrack" + spur.ToString() +"Type";
		}

		private string GetATrackSetvalString(int spur)
		{
			return "Atrack" + spur.ToString() +"SP";
		}

		private string GetATrackBandString(int spur)
		{
			return "Atrack" + spur.ToString() +"BW";
		}

		private string GetDTrackSetvalString(int spur)
		{
			return "Dtrack" + spur.ToString() +"COut";
		}

		private string GetDTrackDTimeString(int spur)
		{
			return "Dtrack" + spur.ToString() +"DTime";
		}

		private string GetDTrackOTimeString(int spur)
		{
			return "Dtrack" + spur.ToString() +"OTime";
		}


		// Fuer Grad zwingend notwendig: Mit Vorgaenger!
		private float CalcGradient(int spur, int segm, SEGMENTKS108ANALOG[,] segmAnalogSpur)
		{
			// Segment 0 has no predecessor, so its gradient is 0.
			if (segm == 0)	return 0.0f;
			
			float deltaSetValue = segmAnalogSpur[spur, segm].SetValue - segmAnalogSpur[spur, segm-1].SetValue;

			if (deltaSetValue == 0)	return 0.0f;

			// A zero or negative time with a changed value yields positive infinity, whichever way
			// the value changed.
			if (segmAnalogSpur[spur, segm].SegmTime <= 0)	return float.PositiveInfinity;	

			// Value change divided by time, times 60: SetValue 100 then 160 with SegmTime 120
			// gives 60 / 120 * 60 = 30.
			return deltaSetValue / segmAnalogSpur[spur, segm].SegmTime * 60;
		}
	}
}
