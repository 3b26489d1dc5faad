/*
 * Determines which project plug-in DLLs and class names to load, only for options 3 and 4, using
 * the ProjectFolder beside the executable. If the config XML exists there, each row of its
 * PELRAVELProjectConfig table names a DLL and a class, and rows whose DLL file is missing are
 * skipped. Without that file, every PELRAVELBatch*.dll in the folder is used with the default
 * class name. The ref arrays are replaced only when true is returned.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;

using TordeVel;
using TordeVel.Schemas;


namespace GALMEVIA.ProjectExtension
{
    internal class ProjectClass
    {
        internal ProjectClass()
        {
        }

        internal bool CheckIfExistProjects(byte bOption, ref string[] DllFilenames, ref string[] DllClassNames)
        {
            if (bOption == 3 || bOption == 4)
            {
                string sPath = Path.Combine(ProjectUtil.GetFilePath(), "ProjectFolder");

                string sXMLPath = sPath + "\\PELRAVEL-NICE.Projectconfig.xml";

                // The XML file takes precedence: when it exists the folder is not scanned, even if
                // no row yields a usable DLL.
                if (File.Exists(sXMLPath))
                {
                    XMLProjectConfig ds = new XMLProjectConfig();
                    ds.ReadXml(sXMLPath);
                    // A file with no tables, or without the PELRAVELProjectConfig table, falls
                    // through to return false.
                    if (ds.Tables.Count > 0)
                    {
                        DataTable dt = ds.Tables["PELRAVELProjectConfig"];
                        if (dt != null)
                        {
                            int i = 0;
                            int nDllCount = 0;
                            int nTotalDllCount = dt.Rows.Count;
                            string[] aszDllFilenames = new string[nTotalDllCount];
                            string[] aszDllClassNames = new string[nTotalDllCount];

                            foreach (DataRow dr in dt.Rows)
                            {
                                // Missing columns default to PELRAVELBatch.dll and
                                // PELRAVELProjectClass.
                                aszDllFilenames[i] = DBUTILS.GetDbValue("PELRAVELBatch.dll", "ProjectDLL", dr);
                                aszDllClassNames[i] = DBUTILS.GetDbValue("PELRAVELProjectClass", "ProjectClassName", dr);
                                // Rows with an empty file name are skipped, as are rows whose file
                                // is missing.
                                if (!String.IsNullOrEmpty(aszDllFilenames[i]))
                                {
																	// A skipped row does not advance i, so the next row
																	// overwrites its slot and found entries stay packed
																	// at the front. For example, rows A (file missing)
																	// and B (present) leave B in slot 0 and nDllCount at
																	// 1.
																	if (!File.Exists(sPath + "\\" + aszDllFilenames[i]))
																		continue;
																	// An empty class name falls back to the default,
																	// just as a missing column does.
																	if (String.IsNullOrEmpty(aszDllClassNames[i]))
                                        aszDllClassNames[i] = "PELRAVELProjectClass";
                                    i++;
                                    nDllCount++;
                                }
                            }
                            if (nDllCount < 1)
                                return false;

                            // The work arrays are sized for every row, so only the first nDllCount
                            // entries are copied into the exactly sized output arrays.
                            DllFilenames = new string[nDllCount];
                            DllClassNames = new string[nDllCount];
                            for (i = 0; i < nDllCount; i++)
                            {
                                DllFilenames[i] = aszDllFilenames[i];
                                DllClassNames[i] = aszDllClassNames[i];
                            }
                            return true;
                        }
                    }
                }
                else	// No XML file exists
                {
                    // Directory.GetFiles returns full paths; only the names are kept, as Init
                    // prefixes the plug-in folder.
                    if (!Directory.Exists(sPath))
                        return false;
                    string[] aszDsn = Directory.GetFiles(sPath, "PELRAVELBatch*.dll");
                    if (aszDsn == null || aszDsn.Length < 1)
                        return false;
                    int j = 0;
                    int nCount = aszDsn.Length;
                    DllFilenames = new string[nCount];
                    DllClassNames = new string[nCount];
                    foreach (string sFile in aszDsn)
                    {
                        // The class name cannot be configured here, so each found DLL must contain
                        // PELRAVELProjectClass for Init to succeed.
                        DllFilenames[j] = Path.GetFileName(sFile);
                        DllClassNames[j] = "PELRAVELProjectClass";
                        j++;
                    }
                    return true;
                }
            }                            
            return false;
        }
    }
}
