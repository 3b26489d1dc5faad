/*
 * Declares the data shapes the application shares. There are delegate signatures for passing OPC
 * servers, items, browse elements and property attributes, and plain structs for server, chart,
 * table, history, batch-program and e-mail settings. Enums cover reduction, user rights, message
 * types and license states. Every struct is a value type with public fields and no constructor, so
 * a default instance has null strings and arrays, zero numbers and Color.Empty colours. Copying a
 * struct copies its fields but shares arrays such as LinesGrp0 or SingleLines, so a change to an
 * element through one copy shows in the other.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;

using ZedGraph;

namespace TordeVel
{
	#region Child forms delegates and events

	/// <summary>
	/// Both server delegates take the same Opc.Server argument, so one handler method can be
	/// attached to either.
	/// </summary>
	public delegate void ServerPicked_EventHandler(Opc.Server server);
	public delegate void ConnectServer_EventHandler(Opc.Server server);

	public delegate void ItemPicked_EventHandler(Opc.ItemIdentifier itemID);

	public delegate void ElementSelected_EventHandler(Opc.Da.BrowseElement element);

	/// <summary>
	/// The parameter is the System.Reflection.PropertyAttributes flags enum, written out in full
	/// even though System.Reflection is imported.
	/// </summary>
	public delegate void PropertyAttributesProvider(System.Reflection.PropertyAttributes propertyAttributes);

	#endregion

	#region Public structs

	// Application config structures

	public struct CONFIGSERVER
	{
		public	string	OPCServerType;
		public	string	DefaultLocale;
		public	string	Locale2;
		public	string	Locale3;
		public	string	Locale4;
		public	string	Separator;
		public	int		DebugOutputMode;
		public	string	DebugFileName; //Filename.txt or Tracefile.log
		public	bool	AppendToDebugFile;
		public	DateTime	dtUpdate;
		public	byte	Testmode;
		public	int		DbFormat;
		public	bool	ReadOptimationModbus;
		public	UInt32	HisMode;
		public	int		TestModeDelay;
		public	int		SleepAfterRead;
		/// <summary>
		/// The SQL settings, including SqlTimeout, are held as strings, so any numeric timeout has
		/// to be parsed by whoever reads it.
		/// </summary>
		public	string	SqlServer;
		public	string	SqlSecurity;
		public	string	SqlUserInstance;
		public	string	SqlTimeout;

		public	string	StartupApplication;

		/// <summary>
		/// Each of the four rights is a UserRights value, and a default struct leaves all of them
		/// at None (0).
		/// </summary>
		public UserRights SendVal;
		public UserRights AlarmAck;
		public UserRights Config;
		public UserRights Exit;

		public	string  User1;
		public	string  PW_User1;
		public	string  User2;
		public	string  PW_User2;
		public	string  User3;
		public	string  PW_User3;
		public	string	PW_User1x;
		public	string	PW_User2x;
		public	string	PW_User3x;

		public	bool	MenuVisible;
		public	bool	ToolStripVisible;
		public	int		DeviceRetryTime;

		public	bool	DisableHighResClock;
	}

	/// <summary>
	/// The counts are Int16, so each can hold at most 32767.
	/// </summary>
	public struct DIAHEADER
	{
		public	string	szName;
		public	Int16	NoLineDia;
		public	Int16	NoBarDia;
		public	Int16	NoTableDia;
		public	Int16	NoProcessDia;
	}

	public struct GENERALDATACONFIG
	{
		public	string	szName;
		public	string	szStartApplication;
		public	bool	bEditMI_Visible;
		public	string	ProgID_URL;
		public	string	MachineName;
	}

	/// <summary>
	/// Holds the style part of a line chart. LINECHART repeats these fields with the same names and
	/// types, but the two are distinct structs, so moving settings between them is a field-by-field
	/// copy.
	/// </summary>
	public struct LINECHARTCONFIG
	{
		public	string			szName;
		//ChartGroup
		public	Color 			ChartBackColor;
		public  BorderStyle 	ChartBorder;
		public	Color 			PlotBackcolor;

		/// <summary>
		/// These font fields line up with the System.Drawing.Font constructor (family name, em
		/// size, unit, GDI character set, vertical flag), while Bold, Italic, Strikeout and
		/// Underline have to be OR-ed into one FontStyle value.
		/// </summary>
		public	string 			FontName;
		public	float 			FontSize;
		public	GraphicsUnit 	FontUnit;
		public	bool 			Bold;
		public	byte 			GdiCharset;
		public	bool 			GdiVerticalFont;
		public	bool 			Italic;
		public	bool 			Strikeout;
		public	bool 			Underline;

		//FooterGroup
		public	bool 			FooterVisible;
		public	CompassEnum	FooterPosition;

		//HeaderGroup
		public	bool 			HeaderVisible;
		public	CompassEnum	HeaderPosition;

		//LegendGroup
		public	bool 			LegendVisible;
		public	CompassEnum	LegendPosition;

		public	bool			HoleIfError;
	}

	public struct LINECHART
	{
		public	string 							szName;
		public	int 							Refresh;
		public	int 							DisplayIntv;
		/// <summary>
		/// Window state and the four position and size integers describe the chart window; in a
		/// default struct they are all 0, which is FormWindowState.Normal and a zero-sized window.
		/// </summary>
		public	FormWindowState 				WindowState;
		public	int								Top;
		public	int								Left;
		public	int								Height;
		public	int								Width;
		public	Int16 							DiagramMode;
		public	string 							HisGroup;
		public	string 							xItem;

		//ChartGroup
		public	Color 							ChartBackColor;
		public  BorderStyle 					ChartBorder;
		public	Color 							PlotBackcolor;

		public	string 							FontName;
		public	float 							FontSize;
		public	GraphicsUnit 					FontUnit;
		public	bool 							Bold;
		public	byte 							GdiCharset;
		public	bool 							GdiVerticalFont;
		public	bool 							Italic;
		public	bool 							Strikeout;
		public	bool 							Underline;

		//FooterGroup
		public	bool 							FooterVisible;
		public	CompassEnum						FooterPosition;
		public	string 							Footertext;

		//HeaderGroup
		public	bool 							HeaderVisible;
		public	CompassEnum						HeaderPosition;
		public	string 							Headertext;

		//LegendGroup
		public	bool 							LegendVisible;
		public	CompassEnum						LegendPosition;

		//AlarmZonesGroup
		public	bool							LoLoAlarmZoneVisible;
		public	Color							LoLoAlarmZoneColor;
		public	AlarmZoneShapeEnum				LoLoAlarmZoneShape;
		public  PolygonSourceEnum				LoLoAlarmZoneSource;
		public	int								LoLoAlarmZoneLineIndex;
		public	string							LoLoAlarmZonePolygonFile;

		public	bool							LoAlarmZoneVisible;
		public	Color							LoAlarmZoneColor;
		public	AlarmZoneShapeEnum				LoAlarmZoneShape;
		public  PolygonSourceEnum				LoAlarmZoneSource;
		public	int								LoAlarmZoneLineIndex;
		public	string							LoAlarmZonePolygonFile;
		
		public	bool							HiAlarmZoneVisible;
		public	Color							HiAlarmZoneColor;
		public	AlarmZoneShapeEnum				HiAlarmZoneShape;
		public  PolygonSourceEnum				HiAlarmZoneSource;
		public	int								HiAlarmZoneLineIndex;
		public	string							HiAlarmZonePolygonFile;
		
		public	bool							HiHiAlarmZoneVisible;
		public	Color							HiHiAlarmZoneColor;
		public	AlarmZoneShapeEnum				HiHiAlarmZoneShape;
		public  PolygonSourceEnum				HiHiAlarmZoneSource;
		public	int								HiHiAlarmZoneLineIndex;
		public	string							HiHiAlarmZonePolygonFile;

		/// <summary>
		/// Both line groups are arrays, null in a default struct, and a copy of a LINECHART value
		/// shares them rather than duplicating them.
		/// </summary>
		public	SINGLELINE[]					LinesGrp0;
		public	SINGLELINE[]					LinesGrp1;

		public	bool							HoleIfError;
	}

	/// <summary>
	/// The first eight fields match SINGLELINE, except that szName stands where SINGLELINE has
	/// ItemID. The rest add area fill and per-line alarm zone styling.
	/// </summary>
	public struct SINGLELINECONFIG
	{
		public	string					szName;
		public	Color					LineColor;
		public	LinePatternEnum			LinePattern;
		public	int						LineThickness;
		public	Color					SymbolColor;
		public	SymbolShapeEnum			SymbolShape;
		public	int						SymbolSize;
		public	bool					SymbolOutline;

		//Area style lineChart
		public	LineChartTypeEnum		Linetype;			//Type
		public	LineFillTypeEnum		Filltype;			//Area fill type
		public	Color					ColorArea;			//Area Color [if ex]
		public	Color					Colorpattern;		//area pattern color [if ex]
		public	LineHatchStyleEnum		Patternstyle;		//Structure of the color pattern of area
		public	FitTypeEnum			FitStyle;			//Curve

		public	bool					LoLoAlarmZoneVisible;
		public	Color					LoLoAlarmZoneColor;
		public	AlarmZoneShapeEnum		LoLoAlarmZoneShape;

		public	bool					LoAlarmZoneVisible;
		public	Color					LoAlarmZoneColor;
		public	AlarmZoneShapeEnum		LoAlarmZoneShape;
		
		public	bool					HiAlarmZoneVisible;
		public	Color					HiAlarmZoneColor;
		public	AlarmZoneShapeEnum		HiAlarmZoneShape;

		public	bool					HiHiAlarmZoneVisible;
		public	Color					HiHiAlarmZoneColor;
		public	AlarmZoneShapeEnum		HiHiAlarmZoneShape;
	}

	public struct SINGLELINE
	{
		public	string					ItemID;
		public	Color					LineColor;
		public	LinePatternEnum			LinePattern;
		public	int						LineThickness;
		public	Color					SymbolColor;
		public	SymbolShapeEnum			SymbolShape;
		public	int						SymbolSize;
		public	bool					SymbolOutline;
	}

	public struct PROCESS
	{
		public	string					szName;
		public	string					FileName;
		public	FormWindowState 		WindowState;
		public	int						Top;
		public	int						Left;
		public	int						Height;
		public	int						Width;
	}

	public struct TABLE
	{
		public	string					szName;
		public	int						Refresh;
		public	FormWindowState 		WindowState;
		public	int						Top;
		public	int						Left;
		public	int						Height;
		public	int						Width;
		public	string[]				ItemID;
	}

	//История

	public struct HISCHANNEL
	{
		public	UInt32 pid;
		public	Double dVal;
		public	Int32 quality;
		public	Int32 modifier;
		public  DateTime dt;
		public	Int32	CheckCode;
	}

	public struct REDUCTIONCHANNEL
	{
		/// <summary>
		/// Here pid is Int32 while HISCHANNEL uses UInt32, so moving an id between the two needs a
		/// conversion, and ids above Int32.MaxValue do not fit.
		/// </summary>
		public	Int32 pid;
		public	double dArithmSum;
		/// <summary>
		/// A default REDUCTIONCHANNEL starts dMinimum, dMaximum and nCount at 0 rather than at
		/// extreme values, so dArithmSum / nCount on a fresh channel is 0.0 / 0, which gives NaN.
		/// </summary>
		public	double dMinimum;
		public	double dMaximum;
		public	long  nCount;
		public	double dTimeSum;
		public	double dTimeCount;
		public	DateTime LastValueTime;
		public	Opc.Da.Quality quality;
		public	int ErrorCount;
		public	int modifier;
	}

	/// <summary>
	/// Values follow declaration order, not length of time: One_Hour is 0, Year is 5 and Four_Hours
	/// is 6, so comparing two values numerically does not compare their durations.
	/// </summary>
	public enum REDUCTIONTIME 
	{ 
		One_Hour, 
		Two_Hours, 
		Day, 
		Week,
		Month,
		Year,
		Four_Hours,
		Eight_Hours,
		Twelve_Hours,
	}

	/// <summary>
	/// NONE is 0, so it is what an unset field of this type holds.
	/// </summary>
	public enum REDUCTIONMODE
	{ 
		NONE, 
		Arith_Average, 
		Minimum, 
		Maximum,
		Arith_Sum,
		Time_Average,
		Time_Sum,
	}

	/// <summary>
	/// Only 0 and 3 are named; casting 1 or 2 to this type gives a value with no name that prints
	/// as a number.
	/// </summary>
	public enum LineChartTypeEnum
	{
		Line = 0,
		Area = 3,
	}

	/// <summary>
	/// SolidColor is implicitly 0 and Hatch is 2, so 1 has no name.
	/// </summary>
	public enum LineFillTypeEnum
	{
		SolidColor,
		Hatch = 2,
	}

	/// <summary>
	/// Names are not in numeric order: Horizontal is 0 and Vertical is 1 although they are listed
	/// later, and the brick styles jump to 38 and 39.
	/// </summary>
	public enum LineHatchStyleEnum
	{
		BackwardDiagonal = 3,
		ForwardDiagonal = 2,
		Horizontal = 0,
		Vertical = 1,
		DiagonalBrick = 38,
		HorizontalBrick = 39,
	}

	#endregion Public structs

	#region Public enum's

	/// <summary>
	/// User jumps to 4, so MSIUSER1 to MSIUSER3 take 5, 6 and 7, and the value 3 has no name.
	/// </summary>
	public enum UserRights
	{
		None,
		Administrator,
		PowerUser,
		User = 4,
		MSIUSER1,
		MSIUSER2,
		MSIUSER3,
	}

	/// <summary>
	/// ERROR, DEBUG, INFO and WARNING are single bits, and ALL is their OR (1|2|4|8 = 0x0F). The
	/// TIMING values lie outside ALL, so ALL &amp; TIMING is 0, and without a Flags attribute a
	/// combined value such as 3 prints as a number.
	/// </summary>
	public enum MSGTYPE : short 
	{ 
		ERROR	= 0x0001, 
		DEBUG	= 0x0002, 
		INFO	= 0x0004,
		WARNING	= 0x0008,
		ALL		= 0x000F,
		TIMING	= 0x0010,
		TIMING2	= 0x0020,
		TIMING3	= 0x0040,
	}

	//License state for CAPL
	public enum LICENSESTATE : short 
	{
		/// <summary>
		/// ERROR to OK run from 0 to 5 in order, and DEMOandTESTVERSION is set apart at 99.
		/// </summary>
		ERROR,
		NOLICENSENUMBER,
		INVALIDNUMBER,
		NOTACTIVATED, 
		INVALIDACTCODE,
		OK,
		DEMOandTESTVERSION = 99,
	}

	#endregion Public enum's

	#region Public structs

	// Application logging structures

	public struct LOGGING
	{
		/// <summary>
		/// Type is a short, the same as the underlying type of MSGTYPE, so an MSGTYPE value
		/// converts to it with a plain cast.
		/// </summary>
		public	short Type;
		public	string Message;
		public	DateTime MsgTime;
	}

	//Batchprocessing
	public struct ProgramParameter320x
	{
		/// <summary>
		/// ProgramParameter320x and ProgramParameter240x have identical fields but are separate
		/// types, so one can be assigned to the other only field by field.
		/// </summary>
		public	Int16 Hb;			//holdback
		public	float Hb_V;
		public	Int16 CYCn;			//number of cycles in segment box
		public	Int16 dwLU;			//dwell units
		public	Int16 rmPU;			//ramp units
	}

	public struct ProgramParameter240x
	{
		public	Int16 Hb;			//holdback
		public	float Hb_V;
		public	Int16 CYCn;			//number of cycles in segment box
		public	Int16 dwLU;			//dwell units
		public	Int16 rmPU;			//ramp units
	}

	public struct ProgramParameter350x			//Program parameters 350x
	{
		public	string	Name;
		public	Int16	PVStart;
		public	float	HoldbackVal;
		public	float	Ch1HoldbackVal;
		public	float	Ch2HoldbackVal;
		public	Int16	RampUnits;
		public	Int16	DwellUnits;
		public	Int16	Cycles;
		public	bool	bSyncMode;
	}

	public struct SegmentParameter240x			//Segment parameters 240x
	{
		public	Int16 Type;
		/// <summary>
		/// The 240x segment keeps dur and rAtE as two fields, whereas SegmentParameter320x has the
		/// single int tAtE_dur in their place.
		/// </summary>
		public	float tGt;
		public	int	  dur;
		public	float rAtE;
		public	Int16 endt;
		public	Int16 P_OP;
		public	Int16 HB;
	}

	public struct SegmentParameter320x			//Segment parameters 320x
	{
		public	Int16 Type;
		public	float tGt;
		public	int	  tAtE_dur;
		public	Int16 endt;
		public	Int16 P_OP;
	}

	public struct SegmentParameter350x			//Segment parameters 350x
	{
		public	Int16 SegType;
		public	Int16 GobackSeg;
		public	Int16 GobackCycles;
		public	Int16 Waitfor;
		public	Int32 Duration;
		public	float Ramprate;
		/// <summary>
		/// Holdback and target setpoint come in two numbered pairs, alongside the Ch1 and Ch2
		/// holdback values of ProgramParameter350x.
		/// </summary>
		public	Int16 Holdback1;
		public	float TargetSP1;
		public	Int16 Holdback2;
		public	float TargetSP2;
		public	Int16 EndType;
		public	Int16 EventOuts;
		public	float UserVal;
	}

	public struct EMAILDATA
	{
		public	string	szName;
		public	string	SMTPServer;
		public	string	Account;
		public	string	Password;
		/// <summary>
		/// Port is 0 in a default instance, so it has to be set explicitly before use.
		/// </summary>
		public	Int32	Port;
		public	string	DisplayName;
		public	string	ReplyAddress;
		public	string	EmailTo;
		public	string	EmailToCC;
		public	string	EmailToBCC;
		public	string  Subject;
		public	string  Attachment;
		public	bool	Active;
		public	bool	Message;
		public	bool	AlarmIn;
		public	bool	AlarmOut;
		public	int		Maxtime;
	}
	#endregion Public structs

	#region Config structs for networking

	// Structures in UDP port

	public struct MSICONFIGSTRUCT
	{
		/// <summary>
		/// CONFIGSERVER, GENERALDATACONFIG, LINECHARTCONFIG and EMAILDATA are structs, so a copy of
		/// MSICONFIGSTRUCT duplicates them, while SingleLines stays a shared array reference.
		/// </summary>
		public	CONFIGSERVER			CnfConfig;
		public	CONFIG					CnfData;
		public	GENERALDATACONFIG		GeneralData;
		public	LINECHARTCONFIG			LineChartData;
		public	SINGLELINECONFIG[]		SingleLines;
		public	BARCHARTCONFIG			BarChartData;
		public	EMAILDATA				EmailData;
	}

#pragma warning disable CS0169
#pragma warning disable CS0414

	#endregion Config structs for networking

	#region DO NOT USE Structs

	public struct DBFILE
	{
		public	string	Path;
		public	string	FileName;
		public	string	BaseDir;
		public	string	SubDir;
		public	string	ExecutingAssembly;
	}

	public struct POLYGONDATA
	{
		/// <summary>
		/// Xi and Yi are separate arrays and nothing ties their lengths together, so code pairing
		/// Xi[i] with Yi[i] has to check both bounds.
		/// </summary>
		public double[] Xi;
		public double[] Yi;
	}

#pragma warning restore CS0414
#pragma warning restore CS0169

	#endregion DO NOT USE Structs
}
