/*
 * Holds the settings for one element action: what the element does, which button target it opens,
 * a password flag, the graphic, external program and application names, and the write mode,
 * options and items. A property grid shows these settings with localized names in a fixed order.
 * SaveTo writes everything as attributes of a single "Actionparam" element, and ReadFrom reads
 * those attributes back from the reader's current element. Items are stored as a count followed by
 * numbered name/PID attribute pairs. ReadFrom must therefore meet "NoOfItems" before the item
 * attributes it should keep.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Win.C1Chart;
using TordeVel;

namespace NorlaRel
{
	/// <summary>
	/// The class Actionparam is used as an attribute for the ProcPicAction and ProcPicElementController class
	/// </summary>
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class Actionparam : IUMLtoXML
	{

		#region members
    
		private ElementFunction m_Function;
		private ButtonFunction m_Button;
		private bool m_bPasswordProtected;
		private string m_ProcessDia="";
		private string m_szExternProgramName="";
		private string m_Application="";
    
		private WriteMode m_WriteMode;
		/// <summary>
		/// Starts with one empty slot, which InitItems fills with a new ITEMANDPID.
		/// </summary>
		private ITEMANDPID[] m_Items = new ITEMANDPID[1];
		private string m_WriteOptions = "";
		
 
		#endregion members

		public Actionparam()
		{
			
			InitItems();
		}

		public Actionparam(Actionparam ap)
		{
			m_Function = ap.m_Function;
			m_Button = ap.m_Button;
			ProcessGraphic = ap.ProcessGraphic;
			m_szExternProgramName = ap.m_szExternProgramName;
			Application = ap.Application;
			ExternProgram = ap.ExternProgram;
			PasswordProtected = ap.PasswordProtected;

			ElemFunction = ap.ElemFunction;
			WRITEMODE = ap.WRITEMODE;
			WRITEOPTIONS = ap.WRITEOPTIONS;
			// Entries that are null in the source stay null here until InitItems replaces them
			// with new empty items.
			if (ap.m_Items!=null)
			{
				// Each item is copied into a new ITEMANDPID, so changing an item through one
				// Actionparam does not change it in the other.
				m_Items = new ITEMANDPID[ap.m_Items.Length];
				for (int i=0; i<ap.m_Items.Length; i++)
				{
					if (ap.m_Items[i]!=null)
					{
						m_Items[i] = new ITEMANDPID();
						m_Items[i].ItemName = ap.m_Items[i].ItemName;
						m_Items[i].Pid = ap.m_Items[i].Pid;
					}
				}
			}
			else
			{
				// InitItems below turns this into a one-item array, so the copy never ends up with
				// a null array.
				m_Items = null;
			}
			InitItems();
		}

		/// <summary>
		/// Creates a one-element array when the array is null and replaces each null entry with a
		/// new ITEMANDPID, leaving existing entries untouched. A zero-length array stays empty.
		/// </summary>
		private void InitItems()
		{
			if (m_Items==null)
			{
				m_Items = new ITEMANDPID[1];
			}
			for (int i=0;i<m_Items.Length; i++)
			{
				if (m_Items[i]==null)
				{
					m_Items[i]=new ITEMANDPID();
				}
			}
		}


		#region convert functions
		/// <summary>
		/// Returns None for any unknown string, including null, so reading an unexpected value does
		/// not throw.
		/// </summary>
		public static ElementFunction StringToElementFunction(string x)
		{
			switch (x)
			{
				case "None" : return ElementFunction.None;
				case "WriteValue" : return ElementFunction.WriteValue;
				case "Button" : return ElementFunction.Button;
				case "Toggle" : return ElementFunction.Toggle;				
			}
			return ElementFunction.None;
		}

		/// <summary>
		/// Each case string matches the enum member's name, so values written by SaveTo with
		/// ToString read back to the same member; anything else becomes None.
		/// </summary>
		public static ButtonFunction StringToButtonFunction(string x)
		{
			switch (x)
			{
				case "None" : return ButtonFunction.None;
				case "Processgraphic" : return ButtonFunction.Processgraphic;
				case "Application" : return ButtonFunction.Application;
				case "Bardiagram" : return ButtonFunction.Bardiagram;
				case "Linediagram" : return ButtonFunction.Linediagram;
				case "Tablediagram" : return ButtonFunction.Tablediagram;
				case "Historydiagram" : return ButtonFunction.Historydiagram;
				case "ExternProgram" : return ButtonFunction.ExternProgram;
				case "EnDisMenu" : return ButtonFunction.EnDisMenu;
				case "EnDisToolstrip" : return ButtonFunction.EnDisToolstrip;
				case "EnDisMenToolstrip" : return ButtonFunction.EnDisMenToolstrip;
			}
			return ButtonFunction.None;
		}
		#endregion converter

		#region WriteFunction
		[PropertyOrder(0), GlobalizedProperty(DisplayNameId="ACTIONPARAM_FUNCTION", DescriptionId="ACTIONPARAM_DESCR_FUNCTION")]
		public ElementFunction ElemFunction
		{
			get {return m_Function;}
			set {m_Function = value;}
		}

		[PropertyOrder(1), GlobalizedProperty(DisplayNameId="ACTIONPARAM_BUTTON", DescriptionId="ACTIONPARAM_DESCR_BUTTON")]
		public ButtonFunction BtnFunction
		{
			get {return m_Button;}
			set {m_Button = value;}
		}

		[PropertyOrder(2), GlobalizedProperty(DisplayNameId="ACTIONPARAM_PASSW", DescriptionId="ACTIONPARAM_DESCR_PASSW")]
		public bool PasswordProtected
		{
			get {return m_bPasswordProtected;}
			set {m_bPasswordProtected = value;}
		}

		
		[PropertyOrder(3), Editor(typeof(ProcDiaSelectionEditor), typeof (System.Drawing.Design.UITypeEditor)), GlobalizedProperty(DisplayNameId="ACTIONPARAM_GRAPHIC", DescriptionId="ACTIONPARAM_DESCR_GRAPHIC")]
		public string ProcessGraphic
		{
			get{return m_ProcessDia;}
			set{m_ProcessDia = value;}
		}

		[PropertyOrder(4), GlobalizedProperty(DisplayNameId="ACTIONPARAM_EXTERN", DescriptionId="ACTIONPARAM_DESCR_EXTERN")]
		[Editor(typeof(ExtProgSelectionEditor), typeof (System.Drawing.Design.UITypeEditor))]
		public string ExternProgram
		{
			get{return m_szExternProgramName;}
			set{m_szExternProgramName=value;}
		}

		[PropertyOrder(5), GlobalizedProperty(DisplayNameId="ACTIONPARAM_APPLICATION", DescriptionId="ACTIONPARAM_DESCR_APPLICATION")]
		[Editor(typeof(ApplicationSelectionEditor), typeof (System.Drawing.Design.UITypeEditor))]
		public string Application
		{
			get{return m_Application;}
			set{m_Application=value;}
		}

		// Write Properties
		[PropertyOrder(6), GlobalizedProperty(DisplayNameId="ACTIONPARAM_WRITEMODE", DescriptionId="ACTIONPARAM_DESCR_WRITEMODE")]
		public WriteMode WRITEMODE
		{
			get{return m_WriteMode;}
			set{m_WriteMode = value;}
		}

		[PropertyOrder(7), GlobalizedProperty(DisplayNameId="ACTIONPARAM_WRITEOPTIONS", DescriptionId="ACTIONPARAM_DESCR_WRITEOPTIONS")]
		public string WRITEOPTIONS
		{
			get{return m_WriteOptions;}
			set{m_WriteOptions = value;}
		}

		/// <summary>
		/// The setter stores the array as given without calling InitItems, so null entries set here
		/// are not replaced.
		/// </summary>
		[PropertyOrder(8), GlobalizedProperty(DisplayNameId="ITEMPARAM_ITEMNAME_PID", DescriptionId="ITEMPARAM_DESCR_ITEMNAME_PID")]
		public ITEMANDPID[] WriteItems
		{
			get{return m_Items;}
			set{m_Items = value;}
		}

	
		#endregion WriteFunction

		/// <summary>
		/// function clones the current object  
		/// </summary>
		public Actionparam Clone()
		{
			return new Actionparam(this);
		}

		#region Save/Load to XML
		 
		
		/// <summary>
		/// The element is always named "Actionparam". The write mode is saved as its integer value,
		/// not its name. SaveTo expects m_Items and each of its entries to be non-null.
		/// </summary>
		public void SaveTo(XmlTextWriter x, string szStartElementName)
		{
			x.WriteStartElement("Actionparam"); // Name of subelement			
			x.WriteAttributeString("Function",m_Function.ToString());
			x.WriteAttributeString("Button",m_Button.ToString());
			x.WriteAttributeString("Password",m_bPasswordProtected.ToString());
			x.WriteAttributeString("Graphicname",m_ProcessDia);
			x.WriteAttributeString("ExternProgram",m_szExternProgramName);
			x.WriteAttributeString("Application",m_Application);
			x.WriteAttributeString("Writemode",UTILS.ValueToString((int)m_WriteMode));
			x.WriteAttributeString("WriteOptions",m_WriteOptions);
			// Items are numbered from 1; with two items this writes NoOfItems="2", Itemname1,
			// PID1, Itemname2, PID2.
			x.WriteAttributeString("NoOfItems", m_Items.Length.ToString());
			for (int i=0; i<m_Items.Length; i++)
			{
				int non=i+1;
				x.WriteAttributeString("Itemname" + non.ToString(), m_Items[i].ItemName);
				x.WriteAttributeString("PID" + non.ToString(), UTILS.ValueToString(m_Items[i].Pid));
			}
			x.WriteEndElement();
			x.Flush();

		}
		
		/// <summary>
		/// Reads only the attributes of the element the reader is on and leaves the reader on its
		/// last attribute. Settings with no matching attribute keep their current values.
		/// </summary>
		public void ReadFrom(XmlTextReader x, string szStartElementName)
		{
			// Loop while there are still attributes for this element.
			while (x.MoveToNextAttribute()) 
			{
				bool bFound=true;
				switch(x.Name)
				{
					case "Function": m_Function = StringToElementFunction(x.Value); break;
					case "Button": m_Button = StringToButtonFunction(x.Value); break;
					// Only the exact text "True", which is what bool.ToString writes, gives true;
					// "true" in lower case gives false.
					case "Password": m_bPasswordProtected = (x.Value == bool.TrueString);break;
					case "Graphicname":m_ProcessDia = x.Value;break;
					case "ExternProgram":m_szExternProgramName = x.Value;break;
					case "Application":m_Application = x.Value;break;
					// int.Parse throws a FormatException if the text is not a number.
					case "Writemode": m_WriteMode=(WriteMode)int.Parse(x.Value);break;
					case "WriteOptions":m_WriteOptions = x.Value;break;
					case "NoOfItems":
					{
						int count = int.Parse(x.Value);
						// Replaces the whole array, so item values read before this attribute are
						// lost. A count of 0 leaves an empty array, and the bounds checks below
						// then ignore every item attribute.
						m_Items=new ITEMANDPID[count];
						for(int i=0;i<count;i++)
						{
							m_Items[i] = new ITEMANDPID();							
						}
					}
																	
						break;
					default: bFound = false;break;
				}
				if (!bFound)
				{
					if (x.Name.IndexOf("Itemname")!=-1)
					{
						// The index comes from the text after the 8-character prefix; "Itemname3"
						// gives 3 - 1 = 2.
						int ndx=int.Parse(x.Name.Substring(8))-1;
						// Indexes outside the current array are skipped silently.
						if (ndx>=0 && ndx<m_Items.Length)
						{
							m_Items[ndx].ItemName = x.Value;
						}
					}
					else if (x.Name.IndexOf("PID")!=-1)
					{
						// The index comes from the text after the 3-character prefix; "PID12"
						// gives 12 - 1 = 11, which is used only if the array has at least 12
						// items.
						int ndx=int.Parse(x.Name.Substring(3))-1;
						if (ndx>=0 && ndx<m_Items.Length)
						{
							m_Items[ndx].Pid = UTILS.ParseForInt(x.Value);
						}
					}
				}
			}
		}
		#endregion 

	}
}
