/*
 * Before each device read, this code checks that the item's interface is open (or, for OPC,
 * connected) and that an optional enable condition holds, then reads, scales and post-processes
 * the value as an OPC DA quality-tagged result. CheckForOpeningComport picks a path by device
 * family, applies license and test-mode gates, and opens the communication object only when it
 * reports itself as not yet open. CheckReleaseState evaluates the enable channel and condition
 * through the formula parser. ReadNewValueFromDevice and Update1 run release and open checks (the
 * former), GetMeasValuesFromDevice, CalculateMeasValue, CheckPELRAVELFunction, type conversion and
 * CalculateUpdateValue in that order. They share the instance state m_quality, m_value,
 * m_timestamp and m_GradientValue.
 */
using System;
using System.Collections;
using System.Threading;
using Opc;
using Opc.Da;
using System.Diagnostics;
using System.Windows.Forms;
using TordeVel;
using VeltaRen;
using System.Net;
using System.Net.Sockets;
namespace SytaLin
{
    #region public classes: DeviceItem

    public partial class DeviceItem
    {
        #region private method: Quality CheckForOpeningComport(ref DeviceItem.Parameters parameters)

        /// <summary>
        /// Returns Good only when the item's communication object is ready to read, opening it
        /// first if needed; any other outcome leaves a bad quality and, for open failures, a log
        /// entry. The ref parameters are not reassigned here; the interface object inside them is
        /// opened in place, so later calls find it already open.
        /// </summary>
        private Opc.Da.Quality CheckForOpeningComport(ref DeviceItem.Parameters parameters)
        {
            // Holds the return code of the open call; 0 means success, and any nonzero value is
            // turned into badCommFailure below.
            Int64 rc;
            // Starts as Bad/badConfigurationError, so any path that does not overwrite it,
            // including an unknown device family, reports a configuration error.
            Opc.Da.Quality returnQuality = Opc.Da.Quality.Bad;
            returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
            try
            {
                // In test mode (value 1), CheckOpeningTestMode may decide the result on its own;
                // if it returns false, the normal family switch still runs.
                byte TestMode = m_cache.ConfigServer.Testmode;
                if (TestMode == (byte)1)
                {
                    if (CheckOpeningTestMode(ref parameters, ref returnQuality))
                    {
                        return returnQuality;
                    }
                }
                // An unknown family hits the empty default case and keeps the initial
                // badConfigurationError.
                switch (parameters.DeviceFamily)
                {
                    case ((short)FamilyType.SERIELL):
                        // The exact runtime type must be ISO1745; a derived type does not match. A
                        // null ComClass throws here and ends in the catch as badOutOfService.
                        if (parameters.ifcParam.ComClass.GetType() == typeof(ISO1745))//if not open than open
                        {
                            ISO1745 iso1745 = (ISO1745)parameters.ifcParam.ComClass;
                            // A negative m_Hline is taken as "not open"; a value of 0 or more
                            // skips all opening work and returns Good.
                            if (iso1745.m_Hline < 0)
                            {
                                // With a ProClient or ProClientServer license, only ComPort values
                                // 8 to 19 are accepted; a Demo license skips the range check; any
                                // other license is rejected before the port is touched. Example:
                                // ProClient with ComPort 5 returns badConfigurationError at once.
                                if (m_cache.m_License == (Int16)LicenseInfo.ProClientServer ||
                                    m_cache.m_License == (Int16)LicenseInfo.ProClient)
                                {
                                    if (parameters.ifcParam.ComPort < 8 || parameters.ifcParam.ComPort > 19)
                                    {
                                        returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                        return returnQuality;
                                    }
                                }
                                else if (m_cache.m_License != (Int16)LicenseInfo.Demo)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                // The protocol mode chooses the transport and the port number
                                // passed to the ISO1745 object; any mode not listed sets rc to -7
                                // and so ends in badCommFailure.
                                switch (parameters.ifcParam.Protokoll)
                                { 
                                    case (short)ProtokollMode.Normal://ISO1745-Port
                                        // Parameters must be set before OpenComport, because the
                                        // open call takes only the transport type.
                                        iso1745.SetComParameter(parameters.ifcParam.ComPort,
                                            (short)parameters.ifcParam.Baudrate, parameters.ifcParam.Datenbits,
                                            parameters.ifcParam.Retries, parameters.ifcParam.Timeout);
                                        rc = iso1745.OpenComport((int)TransportType.SERIAL);
                                        // The driver version is logged only when the WITH_VERSION
                                        // bit is set in the output mode, and it is logged whether
                                        // the open succeeded or not.
                                        if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                            m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION, 
                                                "ISO1745: " + iso1745.GetVersion());
                                        break;
                                    case (short)ProtokollMode.TCPIP://ISO1745-TCP/IP
                                        iso1745.SetComParameter(parameters.ifcParam.ComPort,
                                            (short)parameters.ifcParam.Baudrate, parameters.ifcParam.Datenbits,
                                            parameters.ifcParam.Retries, parameters.ifcParam.Timeout);
                                        // For the TCP/IP mode, the serial parameters are set first
                                        // and then the IP address and port; both are in place
                                        // before OpenComport with the TCPIP transport.
                                        iso1745.SetTcpIpParameter(parameters.ifcParam.IpAdresse,
                                            parameters.ifcParam.Port);
                                        rc = iso1745.OpenComport((int)TransportType.TCPIP);
                                        if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                            m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION,
                                                "ISO1745-Ethernet: " + iso1745.GetVersion());
                                        break;
                                    // Profibus emulation runs over the serial transport with
                                    // ComPort shifted by 40, and it first writes the bus layout to
                                    // the registry under index ComPort + 1. Example: ComPort 2
                                    // gives registry index 3 and port 42.
                                    case (short)ProtokollMode.ProfibusEmulation://ISO1745 Profibus
                                        // m_bRegistryDone keeps the registry write to one success
                                        // per ISO1745 object; if SetParameterInRegistry returns
                                        // false, it is tried again on the next call.
                                        if (!iso1745.m_bRegistryDone)
                                        {
                                            iso1745.m_bRegistryDone =
                                                IFCUTILS.SetParameterInRegistry((int)parameters.ifcParam.Speicherformat,
                                                (int)parameters.ifcParam.Busformat, (int)parameters.ifcParam.Offset,
                                                (int)(parameters.ifcParam.ComPort + 1),
                                                m_cache);
                                        }
                                        iso1745.SetComParameter((Int16)(parameters.ifcParam.ComPort + 40),
                                            (short)parameters.ifcParam.Baudrate, parameters.ifcParam.Datenbits,
                                            parameters.ifcParam.Retries, parameters.ifcParam.Timeout);
                                        rc = iso1745.OpenComport((int)TransportType.SERIAL);
                                        if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                            m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION, 
                                                "ISO1745-Profibus: " + iso1745.GetVersion());
                                        break;
                                    // The ProfibusX variant uses registry index ComPort + 11 and
                                    // port ComPort + 50. Example: ComPort 2 gives index 13 and
                                    // port 52.
                                    case (short)ProtokollMode.ProfibusXEmulation://ISO1745 ProfibusX
                                        if (!iso1745.m_bRegistryDone)
                                        {
                                            iso1745.m_bRegistryDone =
                                              IFCUTILS.SetParameterInRegistry((int)parameters.ifcParam.Speicherformat,
                                              (int)parameters.ifcParam.Busformat, (int)parameters.ifcParam.Offset,
                                              (int)(parameters.ifcParam.ComPort + 1 + 10),
                                              m_cache);
                                        }
                                        iso1745.SetComParameter((Int16)(parameters.ifcParam.ComPort + 50),
                                            (short)parameters.ifcParam.Baudrate, parameters.ifcParam.Datenbits,
                                            parameters.ifcParam.Retries, parameters.ifcParam.Timeout);
                                        rc = iso1745.OpenComport((int)TransportType.SERIAL);
                                        if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                            m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION, 
                                                "ISO1745-ProfibusX: " + iso1745.GetVersion());
                                        break;
                                    default:
                                        rc = -7;//COMMERROR
                                        break;
                                }//end of switch
                                // A nonzero rc marks a communication failure. The vendor bits are
                                // always built from -7 here, and the actual rc appears only in the
                                // log line together with the interface number.
                                if (rc != 0)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    returnQuality.VendorBits = COMMERRORS.VendorBits(-7);
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR, "ISO1745-RC: " + 
                                        rc.ToString() + " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");
                                }
                                else
                                {
                                    // Only a return code of 0 turns the quality into Good.
                                    returnQuality = Opc.Da.Quality.Good;
                                }
                            }//end of if (m_Hline < 0)
                            else
                            {
                                // The line is already open, so no license check or reopen happens.
                                returnQuality = Opc.Da.Quality.Good;
                            }
                        }//end of if (parameters.ifcParam.ComClass.GetType() == typeof(ISO1745))
                        else
                        {
                            // The family says serial, but the interface object is not an ISO1745.
                            returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // The Modbus path follows the same rules as the serial one: exact type check,
                    // open only when m_Hline < 0, the same license and ComPort 8 to 19 gate, and
                    // rc -7 for an unknown protocol mode.
                    case ((short)FamilyType.MODBUS):
                        if (parameters.ifcParam.ComClass.GetType() == typeof(Modbus))
                        {
                            Modbus modbus = (Modbus)parameters.ifcParam.ComClass;
                            if (modbus.m_Hline < 0)
                            {
                                if (m_cache.m_License == (Int16)LicenseInfo.ProClientServer ||
                                    m_cache.m_License == (Int16)LicenseInfo.ProClient)
                                {
                                    if (parameters.ifcParam.ComPort < 8 || parameters.ifcParam.ComPort > 19)
                                    {
                                        returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                        return returnQuality;
                                    }
                                }
                                else if (m_cache.m_License != (Int16)LicenseInfo.Demo)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                switch (parameters.ifcParam.Protokoll)
                                {
                                    // Plain Modbus passes the serial transport both to
                                    // SetComParameter and to OpenComport.
                                    case (short)ProtokollMode.ModbusNormal://MODBUS
                                        modbus.SetComParameter(parameters.ifcParam.ComPort,
                                            parameters.ifcParam.Baudrate, parameters.ifcParam.Datenbits, 
                                            parameters.ifcParam.Parity, parameters.ifcParam.Stopbits, 
                                            parameters.ifcParam.Retries,parameters.ifcParam.Timeout, 
                                            (int)TransportType.SERIAL);
                                        rc = modbus.OpenComport((int)TransportType.SERIAL);
                                        if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                            m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION, 
                                                "Modbus: " + modbus.GetVersion());
                                        break;
                                    // Modbus-Ethernet sets the TCPIP transport in SetComParameter
                                    // and then supplies the IP address and port before opening.
                                    case (short)ProtokollMode.ModbusTCPIP://Modbus-Ethernet
                                        modbus.SetComParameter(parameters.ifcParam.ComPort,
                                            (short)parameters.ifcParam.Baudrate, parameters.ifcParam.Datenbits, 
                                            parameters.ifcParam.Parity, parameters.ifcParam.Stopbits, 
                                            parameters.ifcParam.Retries,parameters.ifcParam.Timeout, 
                                            (int)TransportType.TCPIP);
                                        modbus.SetTcpIpParameter(parameters.ifcParam.IpAdresse,
                                             parameters.ifcParam.Port);
                                        rc = modbus.OpenComport((int)TransportType.TCPIP);
                                        if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                            m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION, 
                                                "Modbus-Ethernet: " + modbus.GetVersion());
                                        break;
                                    // The Simple and MBAP TCP/IP modes share one branch. It passes
                                    // the SERIAL transport to SetComParameter but opens with TCPIP
                                    // after setting the IP address and port.
                                    case (short)ProtokollMode.ModbusTCPIPSimple://Modbus-TCP/IP
                                    case (short)ProtokollMode.ModbusTCPIPMBAP://Modbus-TCP/IP
                                        modbus.SetComParameter(parameters.ifcParam.ComPort,
                                            (short)parameters.ifcParam.Baudrate, parameters.ifcParam.Datenbits, 
                                            parameters.ifcParam.Parity, parameters.ifcParam.Stopbits, 
                                            parameters.ifcParam.Retries, parameters.ifcParam.Timeout,
                                            (int)TransportType.SERIAL);
                                        modbus.SetTcpIpParameter(parameters.ifcParam.IpAdresse,
                                             parameters.ifcParam.Port);
                                        rc = modbus.OpenComport((int)TransportType.TCPIP);
                                        if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                            m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION,
                                                "Modbus-TCP/IP: " + modbus.GetVersion());
                                        break;
                                    default:
                                        rc = -7;//COMMERROR
                                        break;
                                }//end of switch
                                // As in the serial case, the vendor bits use -7, and the real rc
                                // goes only to the log.
                                if (rc != 0)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    returnQuality.VendorBits = COMMERRORS.VendorBits(-7);
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR, 
                                        "MODBUS-RC: " + rc.ToString() + " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");
                                }
                                else
                                {
                                    returnQuality = Opc.Da.Quality.Good;
                                }
                            }else
                                returnQuality = Opc.Da.Quality.Good;
                        }
                        else
                        {
                            returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // A virtual interface must have no communication object. Since ProClient
                    // licenses and every other non-Demo license are rejected, only a Demo license
                    // reaches Good here; no port is opened.
                    case ((short)FamilyType.VIRTUELL):
                        if (parameters.ifcParam.ComClass == null)
                        {
                            if (m_cache.m_License == (Int16)LicenseInfo.ProClientServer ||
                                m_cache.m_License == (Int16)LicenseInfo.ProClient)
                            {
                                returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                return returnQuality;
                            }
                            if (m_cache.m_License != (Int16)LicenseInfo.Demo)
                            {
                                returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                return returnQuality;
                            }
                            returnQuality = Opc.Da.Quality.Good;
                        }
                        else
                        {
                            // A virtual family with a communication object attached counts as
                            // misconfigured.
                            returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // Local and remote OPC DA share this branch; here readiness is the m_Connected
                    // flag of the client object, not m_Hline.
                    case ((short)FamilyType.OPCDA):
                    case ((short)FamilyType.OPCDAREMOTE):
                        if ((object)parameters.ifcParam.ComClass.GetType() == (object)typeof(MSIOPCClientDLL))
                        {
                            MSIOPCClientDLL opc = (MSIOPCClientDLL)parameters.ifcParam.ComClass;
                            if (opc.m_Connected == false)
                            {
                                // In this branch and in the two Profibus branches, both ProClient
                                // licenses and all other non-Demo licenses are rejected, so only a
                                // Demo license can open the connection.
                                if (m_cache.m_License == (Int16)LicenseInfo.ProClientServer ||
                                    m_cache.m_License == (Int16)LicenseInfo.ProClient)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                if (m_cache.m_License != (Int16)LicenseInfo.Demo)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                // Opens the connection to the configured OPC server on the
                                // configured node; unlike the serial paths, the vendor bits use
                                // the real rc.
                                rc = opc.OpenConnection(parameters.ifcParam.OPCserver,
                                    parameters.ifcParam.OPCNode);
                                if (rc != 0)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    returnQuality.VendorBits = COMMERRORS.VendorBits(rc);
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR,
                                        "OPCServer: " + rc.ToString() + " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");                                    
                                }
                                else
                                {
                                    returnQuality = Opc.Da.Quality.Good;
                                }
                            }else
                            {
                                // An already-connected client is checked against the server. A
                                // failed status check clears m_Connected, so the next call takes
                                // the OpenConnection path and reconnects.
                                if (!opc.CheckServerStatus())
                                {
                                    opc.m_Connected = false;
                                    returnQuality = Opc.Da.Quality.Bad;
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    returnQuality.VendorBits = COMMERRORS.VendorBits(-7);
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR, 
                                        "OPCServer: -7" + 
                                        " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");                                    
                                }
                                else
                                {
                                    returnQuality = Opc.Da.Quality.Good;
                                }
                            }
                        }
                        else
                        {
                            returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // Profibus sets the bus layout and then the serial parameters with ComPort
                    // shifted by 40 before OpenComport. ProfibusX below does the same with a shift
                    // of 50.
                    case ((short)FamilyType.PROFIBUS):
                        // The exact type check guarantees that the as-cast on the next line gives
                        // a non-null object.
                        if (parameters.ifcParam.ComClass.GetType() == typeof(Profibus))
                        {
                            Profibus profibus = parameters.ifcParam.ComClass as Profibus;
                            if (profibus.m_Hline < 0)
                            {
                                if (m_cache.m_License == (Int16)LicenseInfo.ProClientServer ||
                                    m_cache.m_License == (Int16)LicenseInfo.ProClient)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                if (m_cache.m_License != (Int16)LicenseInfo.Demo)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                profibus.SetProfibusParameter((int)parameters.ifcParam.Speicherformat,
                                             (int)parameters.ifcParam.Busformat, (int)parameters.ifcParam.Offset);
                                profibus.SetComParameter((Int16)(parameters.ifcParam.ComPort + 40),
                                    (short)parameters.ifcParam.Retries, parameters.ifcParam.Timeout);
                                rc = profibus.OpenComport();
                                // The version is logged before rc is checked, so it also appears
                                // for a failed open.
                                if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION,
                                        "Profibus: " + profibus.GetVersion());
                                if (rc != 0)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    // The vendor bits are built from the actual return code of the
                                    // Profibus open.
                                    returnQuality.VendorBits = COMMERRORS.VendorBits(rc);
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR, 
                                        "Profibus: " + rc.ToString() + " (IFC:" + 
                                        parameters.ifcParam.Nr.ToString() + ")");
                                }
                                else
                                {
                                    returnQuality = Opc.Da.Quality.Good;
                                }
                            }else
                                returnQuality = Opc.Da.Quality.Good;
                        }else
                        {
                            returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // ProfibusX repeats the Profibus logic with its own type check and a port
                    // offset of 50; for example, ComPort 3 opens port 53.
                    case ((short)FamilyType.PROFIBUSX):
                        if (parameters.ifcParam.ComClass.GetType() == typeof(ProfibusX))
                        {
                            ProfibusX profibusX = parameters.ifcParam.ComClass as ProfibusX;
                            if (profibusX.m_Hline < 0)
                            {
                                if (m_cache.m_License == (Int16)LicenseInfo.ProClientServer ||
                                    m_cache.m_License == (Int16)LicenseInfo.ProClient)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                if (m_cache.m_License != (Int16)LicenseInfo.Demo)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    return returnQuality;
                                }
                                profibusX.SetProfibusParameter((int)parameters.ifcParam.Speicherformat,
                                             (int)parameters.ifcParam.Busformat, (int)parameters.ifcParam.Offset);
                                profibusX.SetComParameter((Int16)(parameters.ifcParam.ComPort + 50),
                                    (short)parameters.ifcParam.Retries, parameters.ifcParam.Timeout);
                                rc = profibusX.OpenComport();
                                if (((int)OutputMode.WITH_VERSION & m_cache.GetOutputMode()) != 0)
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_VERSION, 
                                        "ProfibusX: " + profibusX.GetVersion());

                                if (rc != 0)
                                {
                                    returnQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    returnQuality.VendorBits = COMMERRORS.VendorBits(rc);
                                    m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR, 
                                        "ProfibusX: " + rc.ToString() + " (IFC:" + 
                                        parameters.ifcParam.Nr.ToString() + ")");
                                }
                                else
                                {
                                    returnQuality = Opc.Da.Quality.Good;
                                }
                            }
                            else
                                returnQuality = Opc.Da.Quality.Good;
                            }
                        else
                        {
                            returnQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // Both simulation families report Good at once: they have no port to open and
                    // no license check.
                    case ((short)FamilyType.SERIELLESIMULATION):
                        returnQuality = Opc.Da.Quality.Good;
                        break;
                    case ((short)FamilyType.ETHERNETMODBUSSIMULATION):
                        returnQuality = Opc.Da.Quality.Good;
                        break;
                    default:
                        break;
                }//End of Switch
            }//end of try
            catch (Exception ex)
            {
                // Any exception, including a null ComClass hitting GetType, is reported as
                // badOutOfService with vendor bits from -7 and logged with the tag "(DI1)".
                returnQuality.QualityBits = Opc.Da.qualityBits.badOutOfService;
                returnQuality.VendorBits = COMMERRORS.VendorBits(-7);
                m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR, 
                    "(DI1) Exception: " + ex.Message);
            }
            return returnQuality;
        }

        #endregion

        #region private method: Opc.Da.Quality CheckReleaseState(DeviceItem.Parameters parameter)

        /// <summary>
        /// Diese Routine bestimmt den Freigabezustand des aktuellen Kanals
        /// </summary>
        /// <param name="parameter">Parameter des Kanals</param>
        /// <returns>Good-Qualität falls Kanal freigegeben ist, ansonsten eine schlechte Qualität</returns>
        private Opc.Da.Quality CheckReleaseState(DeviceItem.Parameters parameter)
        {
            // Starts as Good, so a condition that evaluates true returns Good unchanged.
            Opc.Da.Quality returnQuality = new Opc.Da.Quality(qualityBits.good);
            try
            {
                string newFormelString = "";
                ulong problem;
                short adjust;
                TordeVel.FormelParser myFormelParser = new TordeVel.FormelParser();
                object valObj = 0.0;
                // With no enable channel configured, the item is always enabled.
                if (String.IsNullOrEmpty(parameter.FreigabeKanal))
                {   // Freigabekanal ist nicht definiert
                    return Opc.Da.Quality.Good;
                }
                else
                {
                    // An enable channel without a condition cannot be evaluated and counts as a
                    // configuration error.
                    if (String.IsNullOrEmpty(parameter.FreigabeBedingung))
                    {   // keine Freigabebedingung gesetzt
                        returnQuality = new Opc.Da.Quality(qualityBits.badConfigurationError);
                        return returnQuality;
                    }
                    // ChangeFormelString turns the enable channel into the left part of the
                    // expression, starting from the value 0.0. It reports problems through
                    // returnQuality, which is checked right after.
                    newFormelString = ChangeFormelString(parameter.FreigabeKanal, valObj, parameter,
                        ref returnQuality);
                    if (returnQuality.QualityBits != qualityBits.good)
                        return returnQuality;
                    // The condition text is appended directly, so the parser sees one expression
                    // made of the channel part followed by the condition.
                    newFormelString += parameter.FreigabeBedingung;
                    problem = 0;
                    adjust = 0;

                    // The result comes back as a double. The problem and adjust outputs are reset
                    // to 0 before the call.
                    double result = myFormelParser.EvaluateFormel(newFormelString, ref problem, ref adjust);
                    // ChangeValue converts the double to bool; a true result enables the read.
                    bool freigeben = (bool)ChangeValue(result, typeof(bool));
                    if (freigeben == true)
                    {
                        return returnQuality;
                    }
                    else
                    {
                        // A false condition gives badWaitingForInitialData, which callers see as
                        // "not Good" and treat as a skipped read.
                        returnQuality = new Opc.Da.Quality(qualityBits.badWaitingForInitialData);
                        return returnQuality;
                    }
                }
            }
            catch
            {
                // An exception from parsing or conversion marks the item badOutOfService.
                returnQuality = new Opc.Da.Quality(qualityBits.badOutOfService);
            }
            return returnQuality;
        }

        #endregion

        #region private method: object ReadNewValueFromDevice(object value, ref object retTimestamp)

        /// <summary>
        /// Performs one full read cycle for this item alone and returns the processed value, or the
        /// incoming value unchanged if the item is not enabled, the port cannot be opened, or an
        /// exception occurs. The resulting timestamp is passed out through retTimestamp; m_value
        /// and m_timestamp are not written here.
        /// </summary>
        private object ReadNewValueFromDevice(object value, ref object retTimestamp)
        {
            // Holds the time of the call; it is replaced after the read by the read time and then
            // adjusted.
            DateTime timestamp = TordeVel.HighResClock.Now;//Jetzt
            try
            {
                // A one-entry Parameters array and a one-entry value list, because
                // GetMeasValuesFromDevice works on lists of channels; entry 0 is this item.
                DeviceItem.Parameters[] parameters = new DeviceItem.Parameters[1];
                ArrayList myList = new ArrayList();
                myList.Add(value);
                parameters[0].SamplingRate = m_samplingRate;
                parameters[0].MaxValue = m_maxRange;
                parameters[0].MinValue = m_minRange;
                parameters[0].HighEU = m_maxValue;
                parameters[0].LowEU = m_minValue;
                parameters[0].DefValue = m_defValue;
                parameters[0].Formel = m_FormelString;
                parameters[0].Function = m_PELRAVELFunction;
                parameters[0].DeviceFamily = DeviceFamily;
                parameters[0].Adresse = DeviceAddress;
                parameters[0].Interfacenummer = IfcNr;
                parameters[0].iso1745 = this.GetISO1745Param();
                parameters[0].modbus = this.GetModbusParam();
                parameters[0].opc = this.GetOpcParam();
                parameters[0].profibus = GetProfibusParam();
                // The item's own interface parameters are used, which CheckForOpeningComport then
                // opens if needed.
                parameters[0].ifcParam = m_ifcParam;
                parameters[0].timeStamp = m_timestamp;
                parameters[0].FreigabeBedingung = this.m_FreigabeBedingung;
                parameters[0].FreigabeKanal = this.m_FreigabeKanal;

                // The release state is checked before any port is opened, so a disabled item
                // causes no device traffic. m_quality keeps the release quality when the method
                // returns early.
                m_quality = this.CheckReleaseState(parameters[0]);
                // Any quality other than Good, such as badWaitingForInitialData for a false
                // condition, ends the cycle with the incoming value.
                if (m_quality != Opc.Da.Quality.Good)
                {
                    return value;
                }
                // Opening must succeed before reading. If it fails, m_quality holds the
                // open-failure quality and the incoming value is returned.
                m_quality = this.CheckForOpeningComport(ref parameters[0]);
                if (m_quality == Opc.Da.Quality.Good)
                {/*FREIGABE und Port ist geoffnet*/
                    // Reads into myList[0] and may set retTimestamp to a device-supplied time.
                    m_quality = this.GetMeasValuesFromDevice(ref myList, ref retTimestamp,
                        parameters);
                    if (m_quality == Opc.Da.Quality.Good)
                    {
                        Opc.Da.Quality quality = m_quality;
                        object retValue = myList[0];
                        // CalculateMeasValue works on a copy; its value and quality are adopted
                        // only when it returns true.
                        if (CalculateMeasValue(ref retValue, ref quality, parameters[0])==true)
                        {
                            myList[0] = retValue;
                            m_quality = quality;
                        }
                        
                    }
                    // The read time is taken after the read. GetCurrentTimeStamp then combines it
                    // with any device timestamp for channel index 0.
                    timestamp = TordeVel.HighResClock.Now;
                    timestamp = this.GetCurrentTimeStamp(retTimestamp, timestamp, 0);
                    // CheckPELRAVELFunction runs even when the read quality was not Good, and it
                    // can change the value, m_quality and the timestamp through its ref
                    // parameters.
                    myList[0] = this.CheckPELRAVELFunction(parameters[0], myList[0], 
                        ref m_quality, ref timestamp);
                    
                    retTimestamp = timestamp;
                    // The value is converted to the item's configured data type before
                    // CalculateUpdateValue, which returns the final value.
                    value = Opc.Convert.ChangeType(myList[0], m_datatype);
                    return this.CalculateUpdateValue(value,parameters[0]);
                }//Ende von if(m_quality == Opc.Da.Quality.Good)
                else
                {
                    // The port could not be opened; the caller gets back the value it passed in.
                    return value;
                }
            }//Ende von try
            catch (Exception ex)
            {
                // An exception sets m_quality to Bad/badOutOfService, logs with the tag "(DI2)"
                // and returns value as it stands at that moment.
                m_quality = Opc.Da.Quality.Bad;
                m_quality.QualityBits = qualityBits.badOutOfService;
                m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR,
                    "(DI2) Exception error: " + ex.Message);
            }
            return value;
        }

        #endregion

        #region private method: object Update1(object value, DeviceItem.Parameters parameters, bool bDoRead, Int64 NowTicks)
        /// <summary>
        /// Updates this item's value and returns the new one. With a read list and bDoRead true, it
        /// reads the whole channel set in one call and pushes the other values to their items. With
        /// bDoRead true and no list, it reads only this item. With bDoRead false, it reprocesses
        /// the incoming value without any device access. NowTicks is handed on to the read-list
        /// updates.
        /// </summary>
        private object Update1(object value, DeviceItem.Parameters parameters, bool bDoRead, Int64 NowTicks)
        {
            try
            {
                // A non-null m_readList means this item leads a channel set read together.
                if (this.m_readList != null)
                {//Es wurde ein Kanalset eingelesen
                    if (bDoRead == true)
                    {/*Das Lesen des Kanalsets ist fällig*/
                        // Modbus channel sets are read by ReadMultipleModbusRegister, which
                        // returns directly.
                        if (m_DeviceFamily == (Int16)FamilyType.MODBUS)
                        {
                            return ReadMultipleModbusRegister(value, NowTicks);
                        }
                        else
                        {
                            // Arrays are sized for every list entry plus this item at index 0.
                            // Inactive entries are skipped, so trailing slots can stay at their
                            // default values.
                            DeviceItem.Parameters[] parameters1 = new DeviceItem.Parameters[this.m_readList.Count + 1];
                            ArrayList myList = new ArrayList();
                            object objTimestamp = null;
                            // typeArray records each list item's current value type so the value
                            // read back can be converted to the same type.
                            Type[] typeArray = new Type[this.m_readList.Count + 1];
                            ushort i = 1;
                            /*Das eigentlichen Kanal wird schon bearbeitet, daher mit Parametern laden, aber nicht
                             * in der Liste aufnehmen
                             */
                            parameters1[0] = parameters;
                            // Index 0 of the value list holds this item's incoming value, matching
                            // parameters1[0].
                            myList.Add(value);
                            /*Nun alle Kanalsetkanäle zusammentragen*/
                            foreach (DeviceItem d in this.m_readList)
                            {
                                // Only active items get a slot. The second loop below uses the
                                // same filter, so index i refers to the same item in both loops as
                                // long as m_active does not change in between.
                                if (d.m_active == true)
                                {
                                    parameters1[i].SamplingRate = d.SamplingRate;
                                    parameters1[i].MaxValue = d.m_maxRange;
                                    parameters1[i].MinValue = d.m_minRange;
                                    parameters1[i].LowEU = d.m_minValue;
                                    parameters1[i].HighEU = d.m_maxValue;
                                    parameters1[i].DefValue = d.m_defValue;
                                    parameters1[i].Formel = d.m_FormelString;
                                    parameters1[i].Function = d.m_PELRAVELFunction;
                                    parameters1[i].DeviceFamily = d.DeviceFamily;
                                    parameters1[i].Adresse = d.DeviceAddress;
                                    parameters1[i].Interfacenummer = d.IfcNr;
                                    parameters1[i].iso1745 = d.GetISO1745Param();
                                    parameters1[i].modbus = d.GetModbusParam();
                                    parameters1[i].opc = d.GetOpcParam();
                                    parameters1[i].profibus = d.GetProfibusParam();
                                    // Every entry gets this item's interface parameters and
                                    // timestamp, not those of d, so the whole set goes through one
                                    // interface.
                                    parameters1[i].ifcParam = m_ifcParam;
                                    parameters1[i].timeStamp = m_timestamp;
                                    parameters1[i].FreigabeBedingung = d.m_FreigabeBedingung;
                                    parameters1[i].FreigabeKanal = d.m_FreigabeKanal;
                                    // Calling GetType on a null d.Value throws, and the catch
                                    // below ends the cycle as badOutOfService.
                                    myList.Add(d.Value);
                                    typeArray[i] = myList[i].GetType();
                                    i++;
                                }
                            }
                            /*Nun werden alle Kanalsetkanäle gelesen*/
                            Opc.Da.Quality quality = this.GetMeasValuesFromDevice(ref myList, ref objTimestamp,
                                parameters1);
                            // One time for the whole set, taken after the read; each channel's
                            // timestamp is derived from it below.
                            DateTime firstCallTime = TordeVel.HighResClock.Now;
                            // The read quality is stored as this item's quality before its own
                            // measurement calculation, which may refine it.
                            this.m_quality = quality;
                            /*In myList stehen jetzt alle Werte, die gelesen wurden
                             * Die erste Aktion nach dem Lesen setzt auch den Wert des gelesenen Kanals
                             * und modifiziert diesen
                             */
                            if (myList.Count > 1)
                            {
                                // The Count > 1 check above means at least one list value sits
                                // next to this item's own value.
                                Opc.Da.Quality returnQuality = quality;
                                object retValue = myList[0];
                                // This item's measurement calculation is applied only to a Good
                                // read, and its result is adopted only when CalculateMeasValue
                                // returns true.
                                if (quality == Opc.Da.Quality.Good)
                                {
                                    if (CalculateMeasValue(ref retValue, ref returnQuality, parameters1[0]) == true)
                                    {
                                        this.m_quality = returnQuality;
                                        myList[0] = retValue;
                                    }
                                }

                                // The index is reset to 1 to walk the list in the same order and
                                // with the same active filter as when it was built.
                                i = 1;
                                foreach (DeviceItem d in this.m_readList)
                                {
                                    if (d.m_active == true)
                                    {
                                        // An entry with this item's own m_itemID is skipped, but i
                                        // still advances so the remaining indices stay aligned.
                                        if (m_itemID != d.m_itemID)
                                        {//Dieser gelesene Wert darf nicht aktualisiert werden, dies passiert in der ReadValue-Routine
                                         //Dort erfolgt auch eine eigenständige Filterung
                                            retValue = myList[i];
                                            // Converts back to the type the item's value had
                                            // before the read; for example, an item holding an
                                            // Int16 gets the read value as Int16 even if the
                                            // driver returned a double.
                                            value = Opc.Convert.ChangeType(myList[i], typeArray[i]);
                                            DateTime timestamp = firstCallTime;
                                            // GetCurrentTimeStamp is given index i, so each
                                            // channel can get its own time from the device
                                            // timestamp data.
                                            timestamp = GetCurrentTimeStamp(objTimestamp, firstCallTime, 
                                                i);
                                            // Each other item receives the overall read quality,
                                            // not a quality of its own.
                                            d.UpdateValueOfReadlist(value, quality, parameters1[i],
                                                NowTicks, timestamp);
                                        }
                                        i++;
                                    }
                                }
                            }//end of Count > 1
                            // This item's own timestamp uses index 0; it is computed whether or
                            // not the read was Good.
                            firstCallTime = this.GetCurrentTimeStamp(objTimestamp, firstCallTime, 0);
                            // The post-processing function runs even on a bad read, and it may
                            // adjust m_quality and the timestamp.
                            myList[0] = this.CheckPELRAVELFunction(parameters1[0], myList[0], 
                                ref this.m_quality, ref firstCallTime);
                            value = Opc.Convert.ChangeType(myList[0], m_datatype);
                            // The value goes through type conversion and then CalculateUpdateValue
                            // with the caller's parameters.
                            value = CalculateUpdateValue(value, parameters);
                            // The gradient is computed from the previous m_value and m_timestamp
                            // to the new pair, so it has to run before both fields are
                            // overwritten.
                            m_GradientValue = CalculateGradient(m_value, value, m_timestamp, firstCallTime);
                            m_value = value;
                            m_timestamp = firstCallTime;
                            return value;
                        }
                    }
                }
                {
                    // Reached when there is no read list, or when a read list exists but bDoRead
                    // is false; with a read list and bDoRead true, every path above has already
                    // returned.
                    if (bDoRead == true)
                    {
                        /*Das Einlesen des aktuellen Kanals ist fällig*/
                        ArrayList myValueList = new ArrayList();
                        // A single read uses one-entry arrays with the caller's parameters at
                        // index 0.
                        DeviceItem.Parameters[] parameters1 = new DeviceItem.Parameters[1];
                        object retTimestamp = null;
                        parameters1[0] = parameters;
                        myValueList.Add(value);
                        this.m_quality = this.GetMeasValuesFromDevice(ref myValueList, ref retTimestamp,
                        parameters1);
                        // The read time is taken after the read and combined with any device
                        // timestamp for index 0.
                        DateTime firstCallTime = HighResClock.Now;
                        firstCallTime = this.GetCurrentTimeStamp(retTimestamp, firstCallTime, 0);
                        // Only a Good read updates m_value and the gradient. On a bad read, the
                        // incoming value goes through CheckPELRAVELFunction alone, and m_value
                        // stays as it was.
                        if (m_quality == Opc.Da.Quality.Good)
                        {
                            Opc.Da.Quality quality = this.m_quality;
                            object retValue = myValueList[0];
                            if (this.CalculateMeasValue(ref retValue, ref quality, parameters1[0]) == true)
                            {
                                this.m_quality = quality;
                                myValueList[0] = retValue;
                            }
                            // In this path post-processing runs before conversion to m_datatype,
                            // and CalculateUpdateValue follows.
                            value = this.CheckPELRAVELFunction(parameters1[0], myValueList[0], 
                                ref this.m_quality, ref firstCallTime);
                            value = Opc.Convert.ChangeType(value, this.m_datatype);
                            value = this.CalculateUpdateValue(value,parameters);
                            m_GradientValue = CalculateGradient(m_value, value, m_timestamp, firstCallTime);
                            m_value = value;
                        }else
                        {
                            value = this.CheckPELRAVELFunction(parameters1[0], value, 
                                ref this.m_quality, ref firstCallTime);
                        }
                        // m_timestamp takes the read time whether the read succeeded or not.
                        m_timestamp = firstCallTime;
                        // On the Good path value has already passed through CalculateUpdateValue
                        // once; this call runs it again on that result.
                        return CalculateUpdateValue(value, parameters);
                    }
                    else
                    {
                        // No read is due: the incoming value is recomputed with the current
                        // m_quality, and nothing is read from the device.
                        ArrayList myValueList = new ArrayList();
                        DeviceItem.Parameters[] parameters1 = new DeviceItem.Parameters[1];
                        parameters1[0] = parameters;
                        myValueList.Add(value);
                        Opc.Da.Quality quality = m_quality;
                        object retValue = myValueList[0];
                        // The measurement calculation works on a copy; its value and quality are
                        // adopted only when it returns true.
                        if (this.CalculateMeasValue(ref retValue, ref quality, parameters1[0]) == true)
                        {
                            this.m_quality = quality;
                            myValueList[0] = retValue;
                        }
                        // Here conversion comes before post-processing, which receives m_timestamp
                        // by ref and so can change the stored timestamp.
                        value = Opc.Convert.ChangeType(myValueList[0], m_datatype);
                        value = this.CheckPELRAVELFunction(parameters1[0], value, 
                            ref this.m_quality, ref m_timestamp);
                        
                        // m_value is not updated on this path; only the processed value is
                        // returned.
                        return CalculateUpdateValue(value,parameters);
                    }
                }
            }//end of try
            catch (Exception ex)
            {
                // An exception sets m_quality to Bad/badOutOfService, logs with the tag "(DI3)"
                // and returns value as it stood when the exception occurred.
                m_quality = Opc.Da.Quality.Bad;
                m_quality.QualityBits = qualityBits.badOutOfService;
                m_cache.AddMessageToLogFile((short)OutputMode.WITH_ERROR, 
                    "(DI3) Exception error: " + ex.Message);
            }
            return value;
        }
        #endregion
    }   
    #endregion
}
