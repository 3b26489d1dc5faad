using System;
using TordeVel;

namespace GardeRen
{
	/// <summary>The software type of the designer: it shares the configuration file of the viewer and the server.</summary>
	public class CONSTANTS
	{
		public static string GetSwType()
		{
			return "PELRAVEL-NICE";
		}
	}

	/// <summary>Device number of a toolbox template that is no device yet.</summary>
	public class DevItem
	{
		public const ushort NODATA = 9999;
	}

	public class STRING
	{
		public const string DEFAULTIPADRESS = "000.000.000.000";
		public const string EUROTHERMNODE = "localhost";
		public const string EUROTHERMOPCSERVER = "PELRAVEL.MSIOPCServerNICE";
	}

	public class ConfigNet
	{
		/// <summary>Highest interface number.</summary>
		public const short IFCNUMBER = 32;
		/// <summary>First device address on a Modbus TCP interface (0 is the gateway).</summary>
		public const ushort FIRSTMODBUSTCPADDR = 1;
	}

	/// <summary>Interface families as IFCTYPE.GetFamilyType returns them.</summary>
	public class PELRAVELFamily
	{
		public const byte GILLE = IFCTYPE.ISO1745;
		public const byte MODBUS = IFCTYPE.MODBUS;
		public const byte ModbusTCP = IFCTYPE.MODBUSTCPIP;
		public const byte OPCDA = IFCTYPE.OPCSERVER;
		public const byte OPCUA = 20;
		public const byte GROUPDA = 21;
		public const byte OPCNODEDA = 22;
		public const byte OPCNODEUA = 23;
	}

	public enum IFCTYPE_NUM
	{
		INTERFACE_S5 = IFCTYPE.ISO1745,
		INTERFACE_MODBUS = IFCTYPE.MODBUS
	}

	public class INTERFACETYPE
	{
		public const short KS108Bus = IFCTYPE.MODBUSTCPIP;
	}

	/// <summary>Items.Accessrights: bit 1 read, bit 2 write.</summary>
	public enum MSIITEM_RIGHTS
	{
		MSIRIGHTS_NOACCESS = 0,
		MSIRIGHTS_READ = 1,
		MSIRIGHTS_WRITE = 2
	}

	/// <summary>Items.CanonialType: the server's CANONIALTYPE codes.</summary>
	public enum MSIITEM_CANONIALTYPE
	{
		MSI_CANONIALTYPE_DOUBLE = 9,
		MSI_CANONIALTYPE_BOOL = 12
	}

	/// <summary>Items.DeviceParameter4 of Modbus items: the format of the register.</summary>
	public enum MSIITEM_MODBUSDATATYPE
	{
		MSI_MODBUS_BOOL = 1,
		MSI_MODBUS_FLOAT = 3,
		MSI_MODBUS_BCD32 = 4,
		MSI_MODBUS_UINT16 = 5
	}

	/// <summary>Items.DeviceParameter2/3 of Modbus items: the function codes to read and write.</summary>
	public class OPCUARESOLVESYSTADDR
	{
		public const int OPCUA_NOT_SUPPORTED = 0;
		public const int OPCUA_READ_HOLDINGREGISTER = 3;
		public const int OPCUA_READ_INPUTREGISTER = 4;
		public const int OPCUA_WRITE_HOLDINGREGISTER_UINT = 6;
		public const int OPCUA_WRITE_HOLDINGREGISTER_FLOAT = 16;
	}

	/// <summary>Items of no device.</summary>
	public enum Device_MSIDEFAULT
	{
		MSIDEFAULT_FLOAT1 = 0,
		MSIDEFAULT_TEXTONLY = 255
	}

	/// <summary>Modbus register formats of the KS108 symbol files.</summary>
	public enum UIO_MODBUS
	{
		INTEGER = 0,
		FLOATPOINT = 3
	}

	/// <summary>KS108 data formats, as canonical types of the server.</summary>
	public enum EM6_USER_FORMATS
	{
		INT_4 = 4,
		FP_4 = 8
	}

	/// <summary>KS108 function block types.</summary>
	public enum EM6_USER_BLOCKS
	{
		CUST_PROG = 100
	}

	public enum ENUM_PELRAVEL_FUNCTION_ERRORS : ulong
	{
		UNKNOWN_ERROR = 1,
		MISSING_CLOSING_BRACKET,
		MISSING_OPENING_BRACKET,
		INVALID_CHARACTER,
		UNEXPECTED_CHARACTER,
		UNKNOWN_ITEM,
		SYNTAX_ERROR
	}

	/// <summary>The server's canonical types of items (VT_* codes; arrays are the code plus 16).</summary>
	public class CANONIALTYPE
	{
		public static string[] Names = {
			"VT_I1", "VT_UI1", "VT_I2", "VT_UI2", "VT_I4", "VT_UI4", "VT_I8", "VT_UI8",
			"VT_R4", "VT_R8", "DECIMAL", "VT_BSTR", "VT_BOOL", "DATETIME", "VT_EMPTY", "HEXBINARY" };

		public static string GetTypeString(uint nType)
		{
			if (nType < 16)
				return Names[nType];
			if (nType < 32)
				return "ARR_" + Names[nType - 16];
			return nType.ToString();
		}

		private static Type[] Types = {
			typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong),
			typeof(float), typeof(double), typeof(decimal), typeof(string), typeof(bool), typeof(DateTime), typeof(object) };

		/// <summary>The code of an OPC data type; unknown types count as VT_R8.</summary>
		public static uint GetTypeNo(Type type)
		{
			uint nArray = 0;
			if (type != null && type.IsArray && type != typeof(byte[]))
			{
				nArray = 16;
				type = type.GetElementType();
			}
			if (type == typeof(byte[]))
				return 15 + nArray;
			int n = Array.IndexOf(Types, type);
			return (n < 0 ? 9 : (uint)n) + nArray;
		}
	}
}
