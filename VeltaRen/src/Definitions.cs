using System;

namespace VeltaRen
{
    /// <summary>
    /// Rückgabewerte der Schnittstellenroutinen (0 = kein Fehler)
    /// </summary>
    public enum ERROR_VALUES
    {
        OK = 0,
        ERR_MSG_OK = 0,
        READNOTFINISHED = 1,
        WRONGSYSTEMCALL,
        CRCCHECKSUMERROR,
        ERR_MSG_BUCKLED,
        READ_NOT_POSSIBLE,
        NOT_OPEN,
        NO_CHANNEL,
        WRONGPARAMETER,
        READ_VALUE_INVALID
    }

    /// <summary>
    /// Fehlercodes des CIF-Treibers
    /// </summary>
    public enum EPBERR
    {
        CIF_NO_ERROR = 0,
        CIF_DEVICE_NOT_RUNNING = 1,
        CIFERR_SMALLBUFFER,
        CIFERR_DEV_NO_HANDLES
    }

    /// <summary>
    /// Zugriffsroutinen (Code) eines ISO1745-Datenpunktes
    /// </summary>
    public enum DATAACCESSROUTINES
    {
        ALIENCODEINTEGER = 0,
        ALIENCODEINTEGERHEX,
        ALIENCODEICSREAD,
        ALIENCODEICSWRITE,
        ALIENCODEINTEGERWRITE
    }

    /// <summary>
    /// Byte-Reihenfolge des Parameterkanals
    /// </summary>
    public enum EPB_HILO
    {
        PB_PAR_AUTO = 0,
        PB_PAR_HIBYTEFIRST
    }

    /// <summary>
    /// Art der Schnittstelle (OpenComport)
    /// </summary>
    public enum PORTTYPES
    {
        SERIALPORT = 0,
        TCPPORT = 1
    }

    public enum HILSCHER_ERRORCODES
    {
        NO_ERROR = 0
    }

    public enum EBUSUS485DLL
    {
        CO_ERR_DLL = -1
    }

    public enum DATATYPES
    {
        ANALOG_INTEGER = 0
    }

    public partial class Profibus
    {
        public enum ProfibusError
        {
            /// <summary>
            /// Die Karte bleibt bis zum Ende der Wartezeit beschäftigt (ReadData)
            /// </summary>
            ProfiTimeOut = -3
        }
    }
}
