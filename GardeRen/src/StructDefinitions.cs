/*
 * Plain data types: a byte-sized parity enum, and item records that pair a name with
 * protocol-specific symbol parameters. There are also device and interface parameter records, OPC
 * item limits, and records with OLD suffixes that describe programmer tables. Delegates cover
 * toolbox item events and layout completion. None of the structs has methods or constructors, so
 * each field starts at its default (null, 0 or false) until the code that fills it sets a value.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;

using TordeVel;

namespace GardeRen 
{
	/// <summary>
	/// Summary description for StructDefinitions.
	/// </summary>
	
	#region Enums

	public enum PARITY : byte
	{
		/// <summary>
		/// Backed by byte with the explicit values 0, 1 and 2, so a parity can be stored in byte
		/// fields such as IFCPARAMETER.Parity by casting. Other byte values also cast without error
		/// but match no member.
		/// </summary>
		NONE=0,
		EVEN=1, 
		ODD=2
	} 
	#endregion



	#region Structs

	/// <summary>
	/// Each ITEM_ struct pairs an item name with the symbol-parameter struct of one protocol; the
	/// three differ only in that parameter type.
	/// </summary>
	public struct ITEM_ISO1745
	{
		public string				ItemName;
		public SYMBOLPARAMETER		SymPara;
	} 

	public struct ITEM_KS108
	{
		public string						ItemName;
		public SYMBOLPARAMETERMODBUSKS108	SymPara;
	} 


	public struct ITEM_MODBUS
	{
		public string						ItemName;
		public SYMBOLPARAMETERMODBUS		SymPara;
	}


	/// <summary>
	/// Addr and IfcType hold 0 to 255; casting a larger int into them wraps silently in unchecked
	/// code.
	/// </summary>
	public struct DEVPARA
	{
		public byte		Addr;
		public byte	IfcNr;
		public byte		IfcType;
		public short	DevType;
		public int		iPid;
	}

	internal struct PROGRAMMEROLD 
	{
		public int	Prog_ID;
		public string	Name;
		public string	Gruppe;
		public float	Time;
		public string	TimeBase;
		public string	Gradient;
		public string	ComPort;
		public int	BaudRate;
		public int	Parity;
		public string	Directory;
		public string	DBFile;
		public string	Device;
		public byte DeviceType;
		public short	Nr_Progs;
		public short	Anz_Segm;
		public short	Nr_a_spur;
		public short	Nr_d_spur;
		public bool		Show;
		public short Anz_Add;
		public short AccessType;
		public string	Username;
	} 
	
	internal struct PROGSPURENOLD 
	{
		public short	Programmgeber_nr;
		public byte		Spur_Nr;
		public string		Spur_Typ;
		public string		Name;
		public short	Dev_Address;
		public byte		Dev_Channel;
		public float	MaxValue; 
		public float	MinValue; 
		public bool		Time_scale;
		public bool		Gradient; 
		public bool		Sprung;
	}

	internal struct PROGPARAOLD 
	{
		public int	Programmgeber_nr;
		public int	Programm_Nr;
		public string	Dev_Block_A_Sp1 ;
		public string	Dev_Block_A_Sp2 ;
		public string	Dev_Block_A_Sp3 ;
		public string	Dev_Block_A_Sp4 ;
		public string	Dev_Block_A_Sp5 ;
		public string	Dev_Block_A_Sp6 ;
		public string	Dev_Block_D_Sp1 ;
		public string	Dev_Block_D_Sp2 ;
	} 

	internal struct PROGBITSOLD 
	{
		public int	Programmgeber_nr;
		public int	Spur_Nr;
		public string	Bit1;
		public string	Bit2;
		public string	Bit3;
		public string	Bit4;
		public string	Bit5;
		public string	Bit6;
		public string	Bit7;
		public string	Bit8;	
	}

	public struct OPCITEMPARAMETER	// Erweiterung PELRAVEL-WIN 3.3
	{
		public string		EU;
		public string		Description;
		public double		LowEU;
		public double		HighEU;
		public double		MinVal;
		public double		MaxVal;
		public byte			Accessrights;
		public byte			Canonialtype;
		public int			Scanrate;
	}

	public struct SYMBOLPARAMETER
	{
		public short	FbNr;
		public short	FNr;
		public short	Code;
		public double	MinVal;
		public double	MaxVal;	
		public byte		Accessrights;
		public byte		Canonialtype;
		public string		Description;
	}

	public struct SYMBOLPARAMETERMODBUS
	{
		public int		    MemAddr;
		public short		ReadCode;
		public short		WriteCode;
		public double		MinVal;
		public double		MaxVal;	
		public byte			Accessrights;
		public byte			Canonialtype;
		public byte			Format;
		public byte			Decimals;
		public string		Description;
	}

	public struct SYMBOLPARAMETERMODBUSKS108
	{
		public uint				Ident;
		public ushort			ModbusIndex;	// 0xFFFF nicht zugl. Jitter
		public ushort			Datentyp;
		public short			ReadCode;
		public short			WriteCode;
		public double			MinVal;
		public double			MaxVal;	
		public byte				Accessrights;
		public byte				Canonialtype;
		public byte				Format;
		public string			Description;
		public SYMBOLPARAMETERPROGRAMMER		Programmer;
	}







		/// <summary>
		/// Holds serial settings (ComPort, Baudrate, Parity, Datenbits, Stopbits), network settings
		/// (IpAdresse, Port) and OPC server settings in one record. ComClass is typed object, so
		/// callers must cast it back to whatever was stored.
		/// </summary>
		public struct IFCPARAMETER
	{	 
		public byte  Nr;
		public byte	Protokoll;
		public short ComPort;
		public int	Baudrate;
		public byte	Parity;
		public byte	Datenbits;
		public byte	Stopbits;
		public short Timeout;
		public byte Retries;
		public string IpAdresse;
		public short Port;
		public byte BlockAdresse;
		public string OPCserver;
		public string OPCNode;
		public object ComClass;
	} 
	#endregion

	#region eventhandler
	public delegate void ItemSelectionChangedHandler(ToolBoxItem sender, ToolBoxTab parent, EventArgs e);
	public delegate void ItemMouseEventHandler(ToolBoxItem sender, ToolBoxTab parent, MouseEventArgs e);
	/// <summary>
	/// Returns bool; with several subscribers, a direct invocation yields only the last handler's
	/// result.
	/// </summary>
	public delegate bool RenameFinishedHandler(ToolBoxItem sender, string newCaption, bool bCancelled);
	public delegate void DragDropFinishedHandler(ToolBoxItem sender, DragDropEffects e);

	// Event für neue implementierte ActiveX in VisuGraphDlg
	public delegate void LayoutFinished();
	#endregion




}
