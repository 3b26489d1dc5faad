/*
 * Sets localized captions on the device grid's header row and builds the path of a culture's
 * satellite resource assembly. The header method goes over every column of c1FG and, for each of
 * six known column names, writes the text from res into row 0; any other column keeps its caption.
 * The path method starts from the executing assembly's CodeBase URI and swaps the file name for a
 * culture subfolder holding TordeVel.resources.dll.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Odbc;
using C1.Win.C1FlexGrid;
using TordeVel;
using System.Security.Principal;
using System.Reflection;
using System.Windows.Forms;
namespace GardeRen
{
    public partial class ConfigFG
    {
        #region GridChanges
        private void ChangeGridHeaderDevice()
        {
            foreach (Column col in c1FG.Cols)
            {
                if (col.Name == "Adresse")
                {
                    // Row 0 is the header row, and cells are addressed by column name, so the
                    // order of the columns does not matter.
                    c1FG[0, col.Name] = res.GetString("DEV_ADDR");
                }
                if (col.Name == "Interfacenummer")
                {
                    c1FG[0, col.Name] = res.GetString("IFC_NO");
                }
                if (col.Name == "GeraeteFamilie")
                {
                    c1FG[0, col.Name] = res.GetString("DEV_FAMILY");
                }
                if (col.Name == "GeraeteCodierung")
                {
                    c1FG[0, col.Name] = res.GetString("DEV_CODE");
                }
                if (col.Name == "GeraeteBeschreibung")
                {
                    c1FG[0, col.Name] = res.GetString("DEV_DESCR");
                }
                if (col.Name == "SymbolDatei")
                {
                    c1FG[0, col.Name] = res.GetString("SYMFILE");
                }
            }
        }
        #endregion GridChanges
        
        #region ReadWriteFiles
        private string GetResourceFileNameAndPath(string szCulture)
        {
            string szFile;
            int iStart;
            szFile = Assembly.GetExecutingAssembly().CodeBase;
            iStart = szFile.LastIndexOf("://");
            if (iStart != -1)
            {
                szFile = szFile.Substring(iStart + 4);
            }
            // The loop runs once and cuts at the last "/", so "C:/x/app.exe" becomes "C:/x".
            for (int i = 0; i < 1; i++)
            {
                iStart = szFile.LastIndexOf("/");
                if (iStart != -1)
                {
                    szFile = szFile.Substring(0, iStart);
                }
            }
            // For culture "de", "C:/x" gives "C:/x\de\TordeVel.resources.dll".
            szFile = szFile + "\\" + szCulture + "\\" + "TordeVel.resources.dll";
            return szFile;

        }
        #endregion ReadWriteFiles
    }
}
