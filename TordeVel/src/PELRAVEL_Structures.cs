using System;

namespace TordeVel
{
	public delegate void BardiagramPropertyChangedHandler(BARPROPERTIES barProps, Int16 PropertyIndex);

	public enum CBCOMMANDS
	{
		UPDATE = 0,
		INSERT = 1,
		DELETE = 2,
		SELECT = 3
	}


	// contains system configuration data
	public struct CONFIG
	{
		/// <summary>
		/// Comments after each field give the database column name and its default value.
		/// </summary>
		public string szName;				//cName (in DB),CDefault = ''
   		public string szAuthor;				//cAuthor,CDefault = 'pelravel'
   		public string szBaseDir;				//cBaseDir,CSp = '*',CDefault = '.'
   		public string szDataDir;				//cDataDir,CSp = '*'
   		public string szHisDir;				//cHisDir,CSp = '*',CDefault = '.'
   		public string szAlrDir;				//cAlrDir,CSp = '*',CDefault = '.'
   		public string szBatchDir;				//cBatchDir,CSp = '*',CDefault = '.'
		public string szRepDir;				//cRepDir, CSp = '*',CDefault = '.'
		public string szPicDir;				//cPicDir, CSp = '*',CDefault = '.'
   		public DateTime dtUpdate;			//tState
   		public string OPCServerType;			//CDefault = '(kein OPC)'
   		public string DefaultLocale;			//CDefault = 'DE'
   		public string Locale2;				//CDefault = 'EN'
   		public string Locale3;				//CDefault = ''
   		public string Locale4;				//CDefault = ''
   		public string Separator;				//CDefault = '*******************************************************'
   		/// <summary>
   		/// The value 30 writes debug messages both to the file and to the screen.
   		/// </summary>
   		public int DebugOutputMode;           //default is 30 => Writing Debug Messages to File and to screen
		public string DebugFileName;          //default is "PELRAVEL_Debug.log" 
		public bool AppendToDebugFile;        //CDefault = 0
		public byte Testmode;					//CDefault = 0
		/// <summary>
		/// Selects the database access path: 0, 1 or 2 as listed.
		/// </summary>
		public int DbFormat;					//defines the kind of database CDefault = 0, 0 = default (ProgLib.Cdbe via ADO), 1 = Native SQL-Server-Client, 2 = Native SQL-Server with user provided connection string
		public bool ReadOptimationModbus;					//iDefault = 0, if true, Multiple registers will be read from Modbus devices (faster update spead);
		/// <summary>
		/// Only the listed values 0, 1, 2, 3 and 16 have a stated meaning.
		/// </summary>
		public UInt32 HisMode;                    //0 => 10-Minutentabelle,1 =>15-Minutentabelle,2=> 30-Minutentabelle, 3 => Stundentabelle, 16 => none Background task for historical logging 
		/// <summary>
		/// Wait time in milliseconds between two item reads, used only when Testmode is set.
		/// </summary>
		public int TestModeDelay;				//iDefault = 0, Wait-Time in ms between reading two items (if Testmode is true)
		public int SleepAfterRead;				//iDefault = 0, Wait-Time in ms after each deveice read performed by a logging process
		public string SqlServer;				//cServer
		public string SqlSecurity;				//*,CDefault = '-1'
		public string SqlUserInstance;			//*,CDefault = '-1'
		public string SqlTimeout;				//iDefault = 15
		public string StartupApplication;		//cDefault = '(none)'
						
		public UserRights SendVal;				//*
		public UserRights AlarmAck;				//*
		public UserRights Config;				//*
		public UserRights Exit;				//*
		public string User1;					//*
		public string PW_User1;				//*
		public string User2;					//*
		public string PW_User2;				//*
		public string User3;					//*
		public string PW_User3;				//*
		public string PW_User1x;				//*
		public string PW_User2x;				//*
		public string PW_User3x;				//*
		
		public bool MenuVisible;				//iDefault = 1
		public bool ToolStripVisible;			//iDefault = 1
		public int DeviceRetryTime;			//iDefault = 10
		public bool DisableHighResClock;				//iDefault = 0;
	}


	// contains data for 1 alarm
	public struct ALARMCHANNEL
	{
		public System.DateTime DateAndTime;
		public int dwNanoSec;
		public string Itemname;
		public uint PID;
		public double MeasValue;
		public int Quality;
		public string AlarmText;
		public string Comment;
		/// <summary>
		/// Holds one of the states 'Hi', 'HiHi', 'Lo', 'LoLo' or 'No Alarm' as a number.
		/// </summary>
		public Int16 AlarmStatus;	//'Hi', 'HiHi', 'Lo', 'LoLo', 'No Alarm'
	
	}


	public struct APPLDIAS
	{
		public DIAHEADER DiaHeader;
		public LINECHART[] LineChartData;
		public BARCHART[] BarChartData;
		public TABLE[] TableData;
		public PROCESS[] ProcessData;
	}


	public struct BARCHART
	{
		public string szName;						//charEntry
		public int Refresh;							//refresh
		public System.Windows.Forms.FormWindowState WindowState;		//winState
		public int Top;								//iTop
		public int Left;							//iLeft
		public int Height;							//iHeight
		public int Width;							//iWidth
		public System.Drawing.Color ChartBackColor;		//ChartBackColor
		public System.Windows.Forms.BorderStyle ChartBorder;		//ChartBorder
		public System.Drawing.Color PlotBackcolor;		//PlotBackColor
		public string FontName;						//fontName
		public float FontSize;						//fontSize
		public System.Drawing.GraphicsUnit FontUnit;				//unit
		public bool Bold;							//bold
		public byte GdiCharset;						//gdiCharset
		public bool GdiVerticalFont;					//gdiVerticalFont
		public bool Italic;							//italic
		public bool Strikeout;						//strikeout
		public bool Underline;						//underline
		public BAR[] Bars;
	}

	
	public struct BARCHARTCONFIG
	{
		/// <summary>
		/// Must stay the first field and is limited to 20 characters, as its comment states.
		/// </summary>
		public string szName;			//charEntry CHAR(20)! MUST BE THE FIRST ELEMENT
		// chart properties
		public System.Drawing.Color ChartBackColor;	//ChartBackColor
		public System.Windows.Forms.BorderStyle ChartBorder;	//ChartBorder
		public System.Drawing.Color PlotBackcolor;	//PlotBackColor
		public string FontName;					//fontName
		public float FontSize;					//fontSize
		public System.Drawing.GraphicsUnit FontUnit;			//unit
		public bool Bold;						//bold
		public byte GdiCharset;					//gdiCharset
		public bool GdiVerticalFont;				//gdiVerticalFont
		public bool Italic;						//italic
		public bool Strikeout;					//strikeout
		public bool Underline;					//underline

		// default formatting of bars
		public System.Drawing.Color StandardColor;	//SubStyleElements(0)
		/// <summary>
		/// ErrorColor through HiHiAlarmColor map to SubStyleElements 1 to 5 in that order; keep the
		/// order when adding colors.
		/// </summary>
		public System.Drawing.Color ErrorColor;		//SubStyleElements(1)
		public System.Drawing.Color LoLoAlarmColor;	//SubStyleElements(2)
		public System.Drawing.Color LoAlarmColor;	//SubStyleElements(3)
		public System.Drawing.Color HiAlarmColor;	//SubStyleElements(4)
		public System.Drawing.Color HiHiAlarmColor;	//SubStyleElements(5)

		// footer and header
		public bool FooterVisible;				//HorizontalFooter
		public C1.Win.C1Chart.CompassEnum FooterPosition;	//charFooterPosition
		public bool HeaderVisible;				//HorizontalHeader
		public C1.Win.C1Chart.CompassEnum HeaderPosition;	//charHeaderPosition
	
		// legend
		public bool LegendVisible;				//Legend
		public C1.Win.C1Chart.CompassEnum LegendPosition;	//charLegendPosition
	}
	
	
	public struct BARPROPERTIES
	{
		// chart properties
		public System.Drawing.Color ChartBackgroundColor;
		public System.Windows.Forms.BorderStyle ChartBorderStyle;
		public System.Drawing.Font ChartFont;
		public bool ChartFooterVisible;
		public bool ChartHeaderVisible;
		
		// properties of bars
		public System.Drawing.Color StandardColor;
		public System.Drawing.Color LoLoAlarmColor;
		public System.Drawing.Color LoAlarmColor;
		public System.Drawing.Color HiAlarmColor;
		public System.Drawing.Color HiHiAlarmColor;
		public System.Drawing.Color ErrorColor;
	}


	public struct BAR
	{
		public string ItemID;
		public System.Drawing.Color StandardColor;
		public System.Drawing.Color ErrorColor;
		public System.Drawing.Color LoLoAlarmColor;
		public System.Drawing.Color LoAlarmColor;
		public System.Drawing.Color HiAlarmColor;
		public System.Drawing.Color HiHiAlarmColor;

		// footer
		public bool FooterVisible;
		public C1.Win.C1Chart.CompassEnum FooterPosition;
		public string Footertext;

		// header
		public bool HeaderVisible;
		public C1.Win.C1Chart.CompassEnum HeaderPosition;
		public string Headertext;

		// legend
		public bool LegendVisible;
		public C1.Win.C1Chart.CompassEnum LegendPosition;
	}
}
