/* Datei: DataTypes.cs */

using System;
using C1.Win.C1Chart;
using TordeVel;

namespace GALMEVIA
{
	// Main structures
	internal delegate	bool	HisDiaSelected();
	/// <summary>
	/// Parameterless callbacks returning bool, one per diagram kind; only ProcessDiaSelected also
	/// receives a graphic name string.
	/// </summary>
	internal delegate	bool	TableDiaSelected();
	internal delegate	bool	LineDiaSelected();
	internal delegate	bool	BarDiaSelected();
	internal delegate	bool	ProcessDiaSelected(string NewGraphic);

	internal struct ADDPARAMETER
	{
		public short	No;
		public string	ItemName;
		public short	PID;

		// Ergebnisse werden trotzdem immer als float behandelt!
		public float	Value;
	}


	/// <summary>
	/// None is the first member and so has value 0, which means an unassigned PROGRAMMERTYPE field
	/// reads as None.
	/// </summary>
	internal enum PROGRAMMERTYPE{None, KS108, KS98, KS9x_1, ETH350x}

	internal struct PROGRAMMER
	{
		public short	ProgID;
		public short	DeviceType;
		public byte		IfcNo;
		public string	Name;
		public string	Path;
		public string	File;
		public string	DeviceName;
		public int		DeviceAddress;
		public string	RecDir;
		public short	ATracks;
		public short	DTracks;
	}

	/// <summary>
	/// Per-track settings: address and FbNr, the value range MinVal to MaxVal, three display flags
	/// and an array of bit titles, which stays null until it is assigned.
	/// </summary>
	internal struct PROGSPUREN
	{
		public string	Name;
		public short	Addr;
		public short	FbNr;
		public float	MinVal;
		public float	MaxVal;
		public bool		bTimeScale;
		public bool		bGradient;
		public bool		bSprung;
		public string[] BitTitles;
	}


	/// <summary>
	/// Fixed layout with two analog tracks (A1, A2), each with title, unit and range, then DTitle
	/// and eight digital titles D1 to D8, segment and program counts, and a file location.
	/// </summary>
	internal struct PROGSPURENETH
	{
		public string	Name;
		public short	AnalogTracks;
		public short	AnzSegmente;
		public short	AnzProgramme;
		public short	DigitalTracks;
		public byte		nIfc;	// Interface-Nr.
		public string	A1Title;
		public string	A2Title;
		public string	A1Unit;
		public string	A2Unit;
		public float	A1Min;
		public float	A1Max;
		public float	A2Min;
		public float	A2Max;
		public string	DTitle;
		public string	D1Title;
		public string	D2Title;
		public string	D3Title;
		public string	D4Title;
		public string	D5Title;
		public string	D6Title;
		public string	D7Title;
		public string	D8Title;
		public string	Path;
		public string	FileName;
		public short	NoDecs;
		public string	OPCPrefix;
	}

	/// <summary>
	/// Same pattern for four analog tracks A1 to A4 and sixteen digital titles; A2 to A4 each carry
	/// a master-time flag, while A1 has none.
	/// </summary>
	internal struct PROGSPURENKS108
	{
		public string	Name;
		public short	AnalogTracks;
		public short	DigitalTracks;
		public string	RecDir;
		public string	A1Title;
		public string	A2Title;
		public string	A3Title;
		public string	A4Title;
		public string	A1Unit;
		public string	A2Unit;
		public string	A3Unit;
		public string	A4Unit;
		public bool		A2UseMasterTime;
		public bool		A3UseMasterTime;
		public bool		A4UseMasterTime;
		public float	A1Min;
		public float	A1Max;
		public float	A2Min;
		public float	A2Max;
		public float	A3Min;
		public float	A3Max;
		public float	A4Min;
		public float	A4Max;
		public string	D1Title;
		public string	D2Title;
		public string	D3Title;
		public string	D4Title;
		public string	D5Title;
		public string	D6Title;
		public string	D7Title;
		public string	D8Title;
		public string	D9Title;
		public string	D10Title;
		public string	D11Title;
		public string	D12Title;
		public string	D13Title;
		public string	D14Title;
		public string	D15Title;
		public string	D16Title;
		public string	Path;
		public string	FileName;
	}


	internal struct SEGMENT
	{
		public int		SegmTime;
		public float	SetValue;
		public float	grad;
	}

	/// <summary>
	/// RezeptDbClass.GetRezeptValues fills this: Type holds a KS108ANALOGSEGMENTTYPES value as
	/// short, SegmTime and BandW start at -32000, and grad comes from CalcGradient.
	/// </summary>
	internal struct SEGMENTKS108ANALOG
	{
		public short	Type;
		public string	Name;
		public int		SegmTime;
		public float	SetValue;
		public float	grad;
		public float	BandW;
	}

	/// <summary>
	/// Filled from the Dtrack columns; DTime and OTime start at -32000, so slots beyond the stored
	/// rows keep that value and SetValue 0.
	/// </summary>
	internal struct SEGMENTKS108DIGITAL
	{
		public int		DTime;
		public int		OTime;
		public byte		SetValue;
	}

	/// <summary>
	/// One X range and two Y ranges, Y and Y2, all as double.
	/// </summary>
	internal struct ZOOM
	{
		internal double MinX;
		internal double MaxX;
		internal double MinY;
		internal double MaxY;
		internal double MinY2;
		internal double MaxY2;
	}

	/// <summary>
	/// END is the first member in both step enums, so a default segment type is END.
	/// </summary>
	internal enum SEGMTYPE3504 {END, RATE, TIME, HOLD, JUMP, WAIT, GOBACK, CALL};
	internal enum SEGMTYPE2404 {END, RATE, TIME, HOLD, JUMP};
	/// <summary>
	/// GetRezeptValues marks the last placeholder segment END and all others RATE, stored as these
	/// short values.
	/// </summary>
	internal enum KS108ANALOGSEGMENTTYPES {RATE = 1, END = 8};	// 1 step linear (gradient), 8 unused segment

	// Message types of the log (DebugInfo output bits)
	internal class SHORT			{ internal const short DEB_FOR_NORM = Definitions.DBG_OUTPUT_ERROR; }
	/// <summary>
	/// Each of these log types resolves to Definitions.DBG_OUTPUT_ERROR, so their values are equal;
	/// only MesageType adds a Warning level.
	/// </summary>
	internal class LOGMESSAGETYPE	{ internal const short ERROR = Definitions.DBG_OUTPUT_ERROR; }
	internal enum MesageType		{ Error = Definitions.DBG_OUTPUT_ERROR, Warning = Definitions.DBG_OUTPUT_WARN };
	internal enum PELRAVELMessageType { ERROR = Definitions.DBG_OUTPUT_ERROR };
	internal enum eDebugLevel		{ CONT = Definitions.DBG_OUTPUT_ERROR };
	internal enum DEBUGSTUFFTYPE	{ TYP_ERROR = Definitions.DBG_OUTPUT_ERROR };

	// Line diagram modes: -1 history continued live, 0 live, 1 history, 2 XY live, 3 XY history
	internal enum eDiagramDisplayMode { Continue = -1, Normal = 1, XY = 3 };
	internal enum ALARM_ZONE		{ OUT_ALARM, IN_ALARM };
	// "Status=" of the server's PELRAVEL_Internals/CommStatus items
	internal enum enFieldbusStatus	{ Communication_LOST = -7, Communication_OK = 0 };
}
