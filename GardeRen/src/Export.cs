/*
 * Writes a collection of data rows to a file the user picks in a save dialog, in one of three
 * forms: semicolon-separated text, hand-built XML whose element names come from localized resource
 * strings, or XML written through the "Items" table of an XMLImportExport dataset. The text and
 * hand-built XML writers share the same steps for each row: GetItemIdFromDataRow joins the
 * hierarchy and item name into one name, the access-rights number becomes a label, and
 * CANONIALTYPE turns the canonical type number into a string. Each row must hold the columns named
 * in the casts, with the exact boxed types used there.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Xml;

using GardeRen.ConfigFiles;
using TordeVel;

namespace GardeRen
{
	public class Export
	{
	
		/// <summary>
		/// Any exception while loading the resources for the culture is swallowed, and res then
		/// keeps its default null, although WriteToCSV and WriteToXMLAlt read their labels from it.
		/// </summary>
		public Export(string CultureString)
		{
            m_CultureString = CultureString;
            try
            {
                res = new PELRAVELResources(m_CultureString);
            }
            catch
            {
            }
		}

		// Hierachie; Itemname; PID; EngineeringName; Accessrights; CanonialType; Intervall; LowScale; HighScale; Deleted
		public void WriteToCSV(DataRowCollection dRows)
		{
			// Nothing is written unless the dialog returns OK, and RestoreDirectory puts the
			// process's current directory back after the dialog closes.
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter="csv files (*.csv)|*.csv";
			dlg.FilterIndex=1;
			dlg.RestoreDirectory=true;
			if(dlg.ShowDialog()==DialogResult.OK)
			{
				string fileName=dlg.FileName;
	
				// File.CreateText creates the file, or truncates an existing one, and writes UTF-8
				// text.
				StreamWriter sw=File.CreateText(fileName);
				if(sw!=null)
				{
					// The header holds six localized labels in the same order as the fields of
					// each data line below; the hierarchy is folded into the name field, and PID
					// and Deleted are not written.
					string szLine=res.GetString("NAME") + ";" + res.GetString("ACCESSRIGHTS") + ";" + res.GetString("CANONIALTYPE") 
						          + ";" + res.GetString("INTV") + ";" + res.GetString("LOWSCALE") + ";" + res.GetString("HIGHSCALE");
						          sw.WriteLine(szLine);

					for(int i=0; i<dRows.Count; i++)
					{
						DataRow dr=dRows[i];
						// build key 
						string itemId=GetItemIdFromDataRow(dr);
						//Core3.0 Access rights as shor to test
						short accessrights=(short)dr["Accessrights"];
						string szAccessrights;
						switch(accessrights)
						{
							case 1:
								szAccessrights="Readonly";
								break;
							case 2:
								szAccessrights="Witeoonly";
								break;
							case 3:
								szAccessrights="ReadWrite";
								break;
							default:
								szAccessrights="None";
								break;
						}

						// The boxed short is unboxed first and only then widened to uint, because
						// casting the boxed object straight to uint would throw
						// InvalidCastException.
						string szCanonialTyp=CANONIALTYPE.GetTypeString((uint)(short)dr["CanonialType"]);
						int intvall=(int)dr["Intervall"];
						double lowScale=(double)dr["LowScale"];
						double highScale=(double)dr["HighScale"];

						// The numbers are formatted with the current culture, so a decimal comma
						// may appear inside a field without clashing with the semicolon separator.
						szLine=itemId + ";" + szAccessrights + ";" + szCanonialTyp + ";" 
							+ intvall.ToString() + ";" + lowScale.ToString() + ";" + highScale.ToString();
						sw.WriteLine(szLine);
					}

					sw.Close();
				}
			}    
		}

        public void WriteToXMLAlt(DataRowCollection dRows)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter=("xml files (*.xml)|*.xml");
            dlg.FilterIndex=1;
            dlg.RestoreDirectory=true;

            if(dlg.ShowDialog()==DialogResult.OK)
            {
                string fileName = dlg.FileName;
                // WriteStartDocument(true) marks the XML declaration as standalone.
                XmlTextWriter xmlWriter = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);

                    xmlWriter.WriteStartDocument(true);
                    xmlWriter.WriteStartElement("data");
                    
                    // Each row adds six sibling elements straight under the single root element,
                    // with no wrapper element per row, so a reader has to group them by position
                    // in sets of six.
                    for (int i=0; i<dRows.Count; i++)
			        {
                        DataRow dr=dRows[i];
                        // build key 
                        string itemId=GetItemIdFromDataRow(dr);

                        xmlWriter.WriteElementString(res.GetString("NAME"),itemId);
                        //Core3.0 Access rights as shor to test
                        short accessrights=(short)dr["Accessrights"];
                        string szAccessrights;
                        switch(accessrights)
                        {
                            case 1:
                                szAccessrights="Readonly";
                                break;
                            case 2:
                                szAccessrights="Witeoonly";
                                break;
                            case 3:
                                szAccessrights="ReadWrite";
                                break;
                            default:
                                szAccessrights="None";
                                break;
                        }
                        xmlWriter.WriteElementString(res.GetString("ACCESSRIGHTS"),szAccessrights);

                        string szCanonialTyp=CANONIALTYPE.GetTypeString((uint)(short)dr["CanonialType"]);
                        xmlWriter.WriteElementString(res.GetString("CANONIALTYPE"),szCanonialTyp);

                        int intvall=(int)dr["Intervall"];

                        // The interval label is cut before its first '[' before it is used as the
                        // element name.
                        string tStr=res.GetString("INTV");
                        if(tStr.IndexOf("[") != -1)
                             tStr=tStr.Substring(0,tStr.IndexOf("["));
                        xmlWriter.WriteElementString(tStr, intvall.ToString());


                        double lowScale=(double)dr["LowScale"];
                        // The scale labels are cut before their first '%' and have spaces turned
                        // into underscores, since an XML name may not contain spaces; a label "Low
                        // scale %" would become "Low_scale_".
                        tStr=res.GetString("LOWSCALE");
                        if(tStr.IndexOf("%") != -1)
                             tStr=tStr.Substring(0,tStr.IndexOf("%"));
                        tStr=tStr.Replace(" ","_");
                        xmlWriter.WriteElementString(tStr,lowScale.ToString());


                        double highScale=(double)dr["HighScale"];
                        tStr=res.GetString("HIGHSCALE");
                        if(tStr.IndexOf("%") != -1)
                             tStr=tStr.Substring(0,tStr.IndexOf("%"));
                        tStr=tStr.Replace(" ","_");
                        xmlWriter.WriteElementString(tStr,highScale.ToString());

                    }
                    xmlWriter.WriteEndElement(); // </data>
                    xmlWriter.WriteEndDocument();

                    xmlWriter.Close();
            }
        }


        public void WriteToXML(DataRowCollection dRows)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter=("xml files (*.xml)|*.xml");
            dlg.FilterIndex=1;
            dlg.RestoreDirectory=true;

            if(dlg.ShowDialog()==DialogResult.OK)
            {
                string fileName = dlg.FileName;

                // Rows are copied into the dataset's "Items" table; the source column "Hierachie"
                // feeds the target column "Hierarchie", and PID and Deleted are left out.
                XMLImportExport xmlDS=new XMLImportExport();
                DataTable xmltable=xmlDS.Tables["Items"];

                // Hierachie; Itemname; PID; EngineeringName; Accessrights; CanonialType; Intervall; LowScale; HighScale; Deleted

                for (int i=0; i<dRows.Count; i++)
                {
                    DataRow dr=dRows[i];
                    // build key 
                    DataRow dnew=xmltable.NewRow();

                    dnew["Hierarchie"] = dr["Hierachie"];
                    dnew["Itemname"] = dr["Itemname"];
                    dnew["EngineeringName"] = dr["EngineeringName"];
                    dnew["Accessrights"] = dr["Accessrights"];
                    dnew["CanonialType"] = dr["CanonialType"];
                    dnew["Intervall"] = dr["Intervall"];
                    dnew["LowScale"] = dr["LowScale"];
                    dnew["HighScale"] = dr["HighScale"];

                    xmltable.Rows.Add(dnew);
                }
                // AcceptChanges marks the new rows Unchanged, and IgnoreSchema writes the table
                // data without an inline schema.
                xmltable.AcceptChanges();

                xmlDS.WriteXml(fileName,XmlWriteMode.IgnoreSchema);
            }
        }




        // Hierachie; Itemname; PID; EngineeringName; Accessrights; CanonialType; Intervall; LowScale; HighScale; Deleted
		private string GetItemIdFromDataRow(DataRow dr)
		{
			// A hierarchy of just "/", ignoring surrounding spaces, counts as none. A name
			// starting with "/" is appended to the hierarchy, and one starting with "./" has its
			// dot dropped first. Example: hierarchy "Plant/Line1" with "/Temp" or "./Temp" gives
			// "Plant/Line1/Temp", and with hierarchy "/" the result is "/Temp", because
			// concatenating null adds nothing. Any other name, including a bare "/", is returned
			// alone, and a null name gives null.
			string hier = null;
			string itemName = null;
			hier= (string)dr["Hierachie"];
			if(hier != null && hier.Trim() == "/")
				hier=null;
			itemName = (string)dr["Itemname"];
			if(itemName != null)
			{
				itemName=itemName.Trim();
				if(itemName.Length > 1 && itemName.Substring(0,1)=="/")
					return(hier + itemName);
				else if(itemName.Length > 2 && itemName.Substring(0,2)== "./")
                    return( hier + itemName.Substring(1));
				else
					return(itemName);
			}
			else
				return null;
		}


        private PELRAVELResources res;
        /// <summary>
        /// Holds "de" only until the constructor overwrites it.
        /// </summary>
        private string m_CultureString="de";
	}
}
