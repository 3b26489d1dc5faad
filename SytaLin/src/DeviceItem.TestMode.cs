/*
 * Simulates DeviceItem's open, read and write paths for test mode without any device I/O in the
 * shown code. CheckOpeningTestMode checks the test-mode switch and the license level, then marks
 * the interface object as opened. GetTestModeMeasValues waits for an optional delay and fills read
 * slots from values already held in memory. WriteTestModeMeasValues only checks a written value
 * against the item's limits. All three branch on the same numeric DeviceFamily codes, and they
 * share m_cache, the item fields m_value, m_minValue and m_maxValue, m_readList, and the open
 * flags on ifcParam.ComClass. The remaining helpers judge OPC qualities and pick timestamps, and
 * the Parameters struct carries the per-item settings.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Xml.Serialization;

using Opc;
using Opc.Da;
using TordeVel;


namespace SytaLin
{
    public partial class DeviceItem
    {
        //***********************************************
        //             CheckOpeningTestMode
        //***********************************************
        //: Funktion prüft die Schnitstelle bei einem Testbetrieb (Simulation)
        //  nach einem Fehler bei der Kommunikation  
        //  Rückgabeparameter:  true  Kanal soll gelesen werden
        //                      false Kanal soll nicht gelesen werden (kein Simulationsbetrieb)
        //  Eingangsparameter:  parameters        :  Connection Iformationen zum Ausführen der Lesebefehle
        //                      retQuality        :  Qualität des Messwertes
        //
        Boolean
        CheckOpeningTestMode(
            ref Parameters parameters,
            ref Opc.Da.Quality retQuality)
        {
            //------------- Variablendefinition

            byte a_bUseTestMode;
            // Each family branch has its own local for the cast interface object and a *_value
            // local for the open result. A result of 0 means success, and -7 marks an unsupported
            // protocol in the ISO 1745 and Modbus branches.
            SytaLin.ISO1745 localISO1745;
            long i_value;
            Modbus localModbus;
            long m_value;
            MSIOPCClientDLL localOpcClient;
            long o_value;
            VeltaRen.Profibus localProfibus;
            long p_value;
            VeltaRen.ProfibusX localProfibusX;
            long q_value;
             
            //------------- Funktionsbeginn
            
            try
            {
                //----------
                // Prüfung auf Simulation ein, wenn Simulation (ProfiServer ausgeschaltet) false
                //
                a_bUseTestMode = m_cache.ConfigServer.Testmode;
                // A Testmode of 0 returns false at once and leaves retQuality untouched. Every
                // other path ends at the final return true, including exceptions and unknown
                // families, so callers must read retQuality, not the return value, to learn
                // whether the simulated open worked.
                if (a_bUseTestMode == 0)
                   return false;

                // The family code picks the branch: 0 ISO 1745, 5 Modbus, 12 and 16 OPC client, 9
                // Profibus, 18 ProfibusX, 10 constant, 999 log file and 998 array. Any other code
                // hits default and leaves retQuality as the caller passed it.
                switch(parameters.DeviceFamily)
                {
                    // GetType() is compared for exact equality, so a subclass of ISO1745 gets
                    // badConfigurationError. A null ComClass makes GetType throw, and the catch
                    // block then sets badOutOfService.
                    case 0:
                        //-------------
                        // ISO 1745
                        //
                        if (parameters.ifcParam.ComClass.GetType() == typeof(SytaLin.ISO1745))
                        {
                            localISO1745 = (SytaLin.ISO1745)parameters.ifcParam.ComClass;
                            // A negative m_Hline means the interface object is not open yet. Once
                            // a branch below sets it to 0, later calls with the same object skip
                            // the license check and the open step and go straight to Good.
                            if (localISO1745.m_Hline < 0)
                            {
                                //--------------
                                // Noch keine Initialisation durchgeführt
                                //

                                //----- DemoVersion
                                if (m_cache.m_License == 3 || m_cache.m_License == 4)
                                {
                                    //--- SimulationsVersion
                                    if (parameters.ifcParam.ComPort >= 8 && parameters.ifcParam.ComPort <= 19)
                                    {
                                        // für Simulationsmodus freigegeben
                                    }
                                    else
                                    { // nicht für Simulation freigegeben
                                        // Licenses 3 and 4 may only simulate ComPort values 8
                                        // through 19 inclusive, so ComPort 7 or 20 ends here. Only
                                        // QualityBits is assigned, so the other quality fields
                                        // keep what the caller passed in.
                                        retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                        // This break leaves the outer DeviceFamily switch, not
                                        // just the if. The Good assignment below is skipped and
                                        // m_Hline stays negative, so the same check runs again on
                                        // the next call.
                                        break;
                                    }
                                }
                                else if (m_cache.m_License != 5 &&
                                    m_cache.m_License != 99)
                                { // nicht für Simulation freigegeben
                                    // Licenses 5 and 99 pass with no port window. Every license
                                    // value other than 3, 4, 5 and 99 is refused here.
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }

                                //----- Schnittstellen öffnen
                                switch (parameters.ifcParam.Protokoll)
                                {
                                    // ISO 1745 accepts protocols 0, 3, 4 and 17. Each one only
                                    // sets m_Hline to 0 and reports success through i_value.
                                    case 0:
                                        localISO1745.m_Hline = 0;

                                        i_value = 0;

                                        // The output-mode bit with value 2 turns on the version
                                        // line at log level 2. With output mode 3 the line is
                                        // written; with output mode 1 it is not.
                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "ISO1745: " + localISO1745.GetVersion());
                                        }

                                        break;

                                    case 3:
                                        localISO1745.m_Hline = 0;

                                        i_value = 0;

                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "ISO1745-Ethernet: " + localISO1745.GetVersion());
                                        }
                                        break;

                                    // m_bRegistryDone keeps the result of SetParameterInRegistry
                                    // and guards the call. m_Hline is set to 0 afterwards whatever
                                    // that result was.
                                    case 4:
                                        //----- Read Registry
                                        if (localISO1745.m_bRegistryDone == false)
                                        {
                                            // ComPort plus 1 is passed, so ComPort 2 gives 3.
                                            localISO1745.m_bRegistryDone = IFCUTILS.SetParameterInRegistry(
                                                    (int)parameters.ifcParam.Speicherformat,
                                                    (int)parameters.ifcParam.Busformat,
                                                    (int)parameters.ifcParam.Offset,
                                                    parameters.ifcParam.ComPort + 1,
                                                    m_cache);
                                        }

                                        localISO1745.m_Hline = 0;

                                        i_value = 0;

                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "ISO1745-Profibus: " + localISO1745.GetVersion());
                                        }
                                        break;

                                    case 17:
                                        //----- Read Registry
                                        if (localISO1745.m_bRegistryDone == false)
                                        {
                                            // Protocol 17 adds a further 10, so ComPort 2 gives 13
                                            // here against 3 for protocol 4. For ComPort 0 to 9
                                            // the two protocols therefore pass 1 to 10 and 11 to
                                            // 20 without overlap.
                                            localISO1745.m_bRegistryDone = IFCUTILS.SetParameterInRegistry(
                                                    (int)parameters.ifcParam.Speicherformat,
                                                    (int)parameters.ifcParam.Busformat,
                                                    (int)parameters.ifcParam.Offset,
                                                    parameters.ifcParam.ComPort + 1 + 10,
                                                    m_cache);
                                        }

                                        localISO1745.m_Hline = 0;

                                        i_value = 0;

                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "ISO1745-ProfibusX: " + localISO1745.GetVersion());
                                        }
                                        break;

                                    // Any other protocol number leaves m_Hline negative and sets
                                    // i_value to -7, which triggers the error block below.
                                    default:
                                        i_value = -7L;
                                        break;
                                }

                                //----- Error Handling
                                if (i_value != 0)
                                {

                                    // The vendor bits come from COMMERRORS.VendorBits(-7L), the
                                    // same constant that i_value holds in this branch. The level-1
                                    // log entry carries the code and interface number, for example
                                    // "ISO1745-RC: -7 (IFC:3)" for interface 3.
                                    retQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    retQuality.VendorBits = COMMERRORS.VendorBits(-7L);

                                    m_cache.AddMessageToLogFile(1,
                                        "ISO1745-RC: " + i_value.ToString() +
                                        " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");
                                    // Breaking here skips the Good assignment, so the quality
                                    // stays badCommFailure.
                                    break;
                                }
                            }
                            // Reached when the object was already open or has just been marked
                            // open. The whole quality value is replaced, not only QualityBits, so
                            // vendor bits set by an earlier call are overwritten.
                            retQuality = Opc.Da.Quality.Good;
                             
                        }
                        else
                         {     
                            // The wrong interface class only changes QualityBits; the method still
                            // returns true.
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // Modbus follows the same steps as ISO 1745, including the ComPort 8 to 19
                    // window for licenses 3 and 4; only the accepted protocol numbers differ.
                    case 5:
                        //-------------
                        // MODBUS
                        //
                        if (parameters.ifcParam.ComClass.GetType() == typeof(Modbus))
                        {
                            localModbus = (Modbus)parameters.ifcParam.ComClass;
                            if (localModbus.m_Hline < 0)
                            {
                                //--------------
                                // Noch keine Initialisation durchgeführt
                                //

                                //----- DemoVersion
                                if (m_cache.m_License == 3 || m_cache.m_License == 4)
                                {
                                    //--- SimulationsVersion
                                    if (parameters.ifcParam.ComPort >= 8 && parameters.ifcParam.ComPort <= 19)
                                    {
                                        // für Simulationsmodus freigegeben
                                    }
                                    else
                                    { // nicht für Simulation freigegeben
                                        retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                        break;
                                    }
                                }
                                else if (m_cache.m_License != 5 &&
                                    m_cache.m_License != 99)
                                { // nicht für Simulation freigegeben
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }

                                //----- Schnittstellen öffnen
                                switch (parameters.ifcParam.Protokoll)
                                {
                                    // Modbus accepts protocols 5, 6, 15 and 8. Each marks the
                                    // object open and logs its version, and there is no registry
                                    // step.
                                    case 5:
                                        localModbus.m_Hline = 0;

                                        m_value = 0;

                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "Modbus: " + localModbus.GetVersion());
                                        }

                                        break;
                                    case 6:
                                        localModbus.m_Hline = 0;

                                        m_value = 0;

                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "Modbus-Ethernet: " + localModbus.GetVersion());
                                        }
                                        break;
                                    case 15:
                                        localModbus.m_Hline = 0;

                                        m_value = 0;

                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "Modbus-TCP/IP: " + localModbus.GetVersion());
                                        }
                                        break;

                                    case 8:

                                        localModbus.m_Hline = 0;

                                        m_value = 0;

                                        if ((2 & m_cache.GetOutputMode()) != 0)
                                        {
                                            m_cache.AddMessageToLogFile(2,
                                                "Modbus-TCP/IP Gateway: " + localModbus.GetVersion());
                                        }
                                        break;

                                    default:
                                        // Any other protocol gives -7, and the block below turns
                                        // it into badCommFailure with a "MODBUS-RC" log line.
                                        m_value = -7L;
                                        break;
                                }

                                //----- Error Handling
                                if (m_value != 0)
                                {
                                    retQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    retQuality.VendorBits = COMMERRORS.VendorBits(-7L);

                                    m_cache.AddMessageToLogFile(1,
                                        "MODBUS-RC: " + m_value.ToString() +
                                        " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");
                                    break;
                                }
                            }
                            retQuality = Opc.Da.Quality.Good;
                        }
                        else
                        {                       
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // Families 12 and 16 share the OPC client branch, which keeps its open state
                    // in m_Connected instead of m_Hline.
                    case 12:
                    case 16:
                        //-------------
                        // OPC
                        //
                        if (parameters.ifcParam.ComClass.GetType() == typeof(SytaLin.MSIOPCClientDLL))
                        {
                            localOpcClient = (SytaLin.MSIOPCClientDLL)parameters.ifcParam.ComClass;
                            if (localOpcClient.m_Connected == false)
                            {
                                //--------------
                                // Noch keine Initialisation durchgeführt
                                //

                                //----- DemoVersion
                                if (m_cache.m_License == 3 || m_cache.m_License == 4)
                                {
                                    // Unlike ISO 1745 and Modbus, licenses 3 and 4 get no port
                                    // window here and are always refused. The Profibus and
                                    // ProfibusX branches do the same.
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }
                                else if (m_cache.m_License != 5 &&
                                    m_cache.m_License != 99)
                                {
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }
                                else
                                {
                                    // m_Connected is set only under licenses 5 and 99, so a
                                    // refused license leaves the object unopened for the next
                                    // call.
                                    localOpcClient.m_Connected = true;

                                }

                                //----- Schnittstellen öffnen
                                o_value = 0;

                                //----- Error Handling
                                if (o_value != 0)
                                {

                                    retQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    retQuality.VendorBits = (byte)COMMERRORS.VendorBits(o_value);

                                    m_cache.AddMessageToLogFile(1,
                                        "OPCServer: " + o_value.ToString() +
                                        " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");
                                    break;
                                }
                            }
                            retQuality = Opc.Da.Quality.Good;
                        }
                        else
                        {                        
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError; 
                        }
                       
                        break;
                    case 9:
                        //-------------
                        // PROFIBUS
                        //
                        if (parameters.ifcParam.ComClass.GetType() == typeof(VeltaRen.Profibus))
                        {
                            localProfibus = (VeltaRen.Profibus)parameters.ifcParam.ComClass;
                            // Profibus refuses licenses 3 and 4 and every value except 5 and 99.
                            // Otherwise m_Hline goes to 0 and the version is logged when
                            // output-mode bit 2 is set.
                            if (localProfibus.m_Hline < 0)
                            {
                                //--------------
                                // Noch keine Initialisation durchgeführt
                                //

                                //----- DemoVersion
                                if (m_cache.m_License == 3 || m_cache.m_License == 4)
                                {
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }
                                else if (m_cache.m_License != 5 &&
                                    m_cache.m_License != 99)
                                {
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }
                                else
                                {
                                    localProfibus.m_Hline = 0;

                                }

                                //----- Schnittstellen öffnen
                                p_value = 0;

                                if ((2 & m_cache.GetOutputMode()) != 0)
                                {
                                    m_cache.AddMessageToLogFile(2,
                                        "Profibus: " + localProfibus.GetVersion());
                                }

                                //----- Error Handling
                                if (p_value != 0)
                                {
                                    retQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    retQuality.VendorBits = (byte)COMMERRORS.VendorBits(p_value);

                                    m_cache.AddMessageToLogFile(1,
                                        "Profibus: "+ p_value.ToString() +
                                        " (IFC:" + parameters.ifcParam.Nr.ToString() + ")");
                                    break;
                                }
                            }
                            retQuality = Opc.Da.Quality.Good;
                        }
                        else
                        {                        
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;
                    // Because the type comparison is exact, family 9 accepts only Profibus objects
                    // and family 18 only ProfibusX objects, even though both classes come from
                    // VeltaRen.
                    case 18:
                        //-------------
                        // PROFIBUSX
                        //
                        if (parameters.ifcParam.ComClass.GetType() == typeof(VeltaRen.ProfibusX))
                        {
                            localProfibusX = (VeltaRen.ProfibusX)parameters.ifcParam.ComClass;
                            if (localProfibusX.m_Hline < 0)
                            {
                                //--------------
                                // Noch keine Initialisation durchgeführt
                                //

                                //----- DemoVersion
                                if (m_cache.m_License == 3 || m_cache.m_License == 4)
                                {
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }
                                else if (m_cache.m_License != 5 &&
                                    m_cache.m_License != 99)
                                { 
                                    retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                    break;
                                }
                                else
                                {
                                    localProfibusX.m_Hline = 0;

                                }

                                //----- Schnittstellen öffnen
                                q_value = 0;

                                if ((2 & m_cache.GetOutputMode()) != 0)
                                {
                                    m_cache.AddMessageToLogFile(2,
                                        "ProfibusX: " + localProfibusX.GetVersion());
                                }

                                //----- Error Handling
                                if (q_value != 0)
                                {

                                    retQuality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                    retQuality.VendorBits = (byte)COMMERRORS.VendorBits(q_value);

                                    m_cache.AddMessageToLogFile(1,
                                        "ProfibusX: " + q_value.ToString() +
                                        " (IFC:" + parameters.ifcParam.Nr.ToString() + ")"); 
                                        break;
                                }
                            }
                            retQuality = Opc.Da.Quality.Good;
                        }
                        else
                        {                        
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }
                        break;

                    // Constant items must have no interface object; a non-null ComClass is a
                    // configuration error. With no open state to remember, the license check runs
                    // on every call, and only licenses 5 and 99 yield Good.
                    case 10:

                        //-------------
                        // Const
                        //
                        if (parameters.ifcParam.ComClass == null)
                        {
                            //----- DemoVersion
                            if (m_cache.m_License == 3 || m_cache.m_License == 4)
                            {
                                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            }
                            else if (m_cache.m_License != 5 &&
                                m_cache.m_License != 99)
                            {
                                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            }
                            else
                            {
                                retQuality = Opc.Da.Quality.Good;
                            }
                        }
                        else
                        {
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                        }

                        break;
                    // Log-file (999) and array (998) items get Good without any type or license
                    // check.
                    case 999:

                        //-------------
                        // VIA Logfile
                        //

                        retQuality = Opc.Da.Quality.Good;

                        break;
                    case 998:
                        //-------------
                        // Array
                        //

                        retQuality = Opc.Da.Quality.Good;

                        break;
                    // Unknown families fall through with retQuality as passed in, and the method
                    // still returns true.
                    default:
                        break;


                }




            }
            catch (Exception Exc1)
            {
                //-------------
                // Unbehandelte Ausnahme
                //
                retQuality.QualityBits = Opc.Da.qualityBits.badOutOfService;
                // Any exception gives badOutOfService, vendor bits from the -7 code and a level-1
                // log entry prefixed "(DI1)". This includes one from GetType on a null ComClass or
                // from the version and log calls. Execution then goes on to return true.
                retQuality.VendorBits = COMMERRORS.VendorBits(-7L);

                m_cache.AddMessageToLogFile(1,
                        "(DI1) Exception: " + Exc1.Message); 
            }


            return true;
        }

        //***********************************************
        //             GetTestModeMeasValues
        //***********************************************
        //: 
        //
        Opc.Da.Quality
        GetTestModeMeasValues(
            ref ArrayList retValues,
            Parameters[] parameters)
        {
            // m_FirstReadDone is set on entry, before the delay and before any check, so it is
            // true even when the read ends Bad or throws. The family of parameters[0] decides the
            // branch for the whole batch of retValues.
            m_FirstReadDone = true;

            Opc.Da.Quality retQuality;
            // retQuality starts Bad. It is still Bad at return for a family that reaches default,
            // or for a Modbus batch in which no active m_readList entry fills a slot.
            retQuality = Opc.Da.Quality.Bad; retQuality.VendorBits = 0;

            //------------- Variablendefinition

            DateTime a_startTime;

            //------------- Funktionsbeginn
            retQuality = Opc.Da.Quality.Bad;
            try
            {
                //----------
                // Time Delay for Test Mode
                //
                if (m_cache.ConfigServer.TestModeDelay > 0)
                {
                    // TestModeDelay is compared with elapsed TotalMilliseconds, truncated to int,
                    // after each 1 ms sleep. With a delay of 20 the loop exits on the first check
                    // that reports 20 ms or more, so the real wait can run over by the length of
                    // one sleep.
                    a_startTime = HighResClock.Now;
                    int m_lastCounter = 0;
                    while (m_lastCounter < m_cache.ConfigServer.TestModeDelay)
                    {
                        HighResClock.Sleep(1);
                        int m_clockCounter = (int)HighResClock.CalcTimeSpan(a_startTime).TotalMilliseconds;
                        m_lastCounter = m_clockCounter;
                    }
                }

                // parameters[0] must exist even when retValues is empty. An empty parameters array
                // throws here, and the catch below logs it.
                switch (parameters[0].DeviceFamily)
                {
                    case 0:
                        //-------------
                        // ISO 1745
                        //

                        {
                        	//-----
                            // Pro Signal eine Anzeige           
                        	//     
                            if (parameters[0].ifcParam.ComClass.GetType() != typeof(SytaLin.ISO1745))
                            {
                                //-------------
                                // Keine ISO1745-Klasse
                                //

                                for (int a = 0; a < retValues.Count; a++)
                                {
                                    // On a wrong interface class, every slot gets its own
                                    // parameter's DefValue converted to float, so parameters needs
                                    // at least retValues.Count entries. The quality ends Bad with
                                    // badConfigurationError.
                                    retValues[a] = (float)ChangeValue(parameters[a].DefValue, typeof(System.Single));
                                }
                                retQuality = Opc.Da.Quality.Bad;
                                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                break;
                            }
                            // A single requested value is just this item's m_value.
                            if(retValues.Count == 1)
                            {
                            	retValues[0] = m_value;
                            	retQuality = Opc.Da.Quality.Good;
                            	break;
                            }
                        	// For several values, slot 0 is always this item's own m_value. Then
                        	// each active m_readList entry with a different m_itemID fills the
                        	// next slot until retValues is full. Example: Count 3 and m_readList
                        	// [this, A active, B inactive, C active] gives [m_value, A.m_value,
                        	// C.m_value]. Slots with no active partner keep their previous
                        	// contents.
                        	int iA = 0;
                        	retQuality = Opc.Da.Quality.Good;
                        	retValues[iA] = m_value;
                            iA++;
                        	
                        	foreach (DeviceItem x in m_readList)
                            {
                                if (x.m_active == true)
                                {
                                    if (m_itemID != x.m_itemID)
                                    {
                                        if (iA < retValues.Count)
                                        {
                                            retQuality = Opc.Da.Quality.Good;
                                            retValues[iA] = x.m_value;
                                            iA++;
                                        }
                                    }
                                }
                                
                            }
                        }

                        break;
                    case 5:
                        //-------------
                        // Modbus
                        //

                        {
                            //-----
                            // Pro Signal eine Anzeige           
                            //     
                            if (parameters[0].ifcParam.ComClass.GetType() != typeof(Modbus))
                            {
                                //-------------
                                // Keine MODBUS-Klasse
                                //

                                for (int a = 0; a < retValues.Count; a++)
                                {
                                    retValues[a] = (float)ChangeValue(parameters[a].DefValue, typeof(System.Single));
                                }
                                retQuality = Opc.Da.Quality.Bad;
                                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                break;
                            }
                            if(retValues.Count == 1)
                            {
                                retValues[0] = m_value;
                                retQuality = Opc.Da.Quality.Good;
                                break;
                            }
                            // Modbus fills slots in m_readList order and writes this item's own
                            // m_value where an active entry with the same m_itemID appears, rather
                            // than putting it first as ISO 1745 does. Example: m_readList [A,
                            // this, B], all active, Count 3 gives [A.m_value, m_value, B.m_value].
                            // If this item is inactive, its value is left out.
                            int iA = 0;

                            foreach (DeviceItem x in m_readList)
                            {
                                if (x.m_active == true)
                                {
                                    if (m_itemID != x.m_itemID)
                                    {
                                        if (iA < retValues.Count)
                                        {
                                            // retQuality turns Good only once a slot has been
                                            // written.
                                            retQuality = Opc.Da.Quality.Good;
                                            retValues[iA] = x.m_value;
                                            iA++;
                                        }
                                    }
                                    else
                                    {
                                        if (iA < retValues.Count)
                                        {
                                            retQuality = Opc.Da.Quality.Good;
                                            retValues[iA] = m_value;
                                            iA++;
                                        }
                                    }
                                }

                            }
                        }

                        break;

                    case 9:
                        //-------------
                        // Profibus
                        //
                        if ((parameters[0].ifcParam.ComClass.GetType() != typeof(VeltaRen.Profibus)))
                        {
                            //-------------
                            // Keine Profibus-Klasse
                            //

                            for (int a = 0; a < retValues.Count; a++)
                            {
                                retValues[a] = (float)ChangeValue(parameters[a].DefValue, typeof(System.Single));
                            }
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            break;
                        }
                        // Profibus writes only slot 0, whatever retValues.Count is. The other
                        // slots keep their previous contents.
                        retValues[0] = m_value;                        
                        retQuality = Opc.Da.Quality.Good;
                        break;
                    case 12:
                    case 16:
                        //-------------
                        // OPC
                        //
                        retValues[0] = m_value;
                        retQuality = Opc.Da.Quality.Good;
                        break;

                    case 10:
                        //-------------
                        // Const
                        //                        
                        if (m_FormelString == null)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            retValues[0] = (Double)ChangeValue(parameters[0].DefValue, typeof(System.Double));
                            break;
                        }
                        retValues[0] = m_value;
                        retQuality = Opc.Da.Quality.Good;
                        break;
                    
                    case 999:
                        //-------------
                        // VIA Logfile
                        //                       
                        retQuality = Opc.Da.Quality.Good; 
                        // Log-file items take their value from the static
                        // Cache.GetMessageFromBuffer instead of m_value. The quality is set to
                        // Good before the call.
                        retValues[0] = Cache.GetMessageFromBuffer();
                        break;
                    case 998:
                        //-------------
                        // Array
                        //                       
                        retQuality = Opc.Da.Quality.Good;
                        retValues[0] = m_value;
                        break;
                    // Families without a case here, ProfibusX (18) among them, leave retValues
                    // untouched and return the initial Bad quality.
                    default:
                        break;


                }               

            }
            catch (Exception Exc1)
            {
                //-------------
                // Unbehandelte Ausnahme
                //
                m_cache.AddMessageToLogFile(1,
                        "(DI41) Exception error: " + Exc1.Message);
            }             

            

            // After an exception only a level-1 "(DI41)" log entry is written. retQuality keeps
            // the value it had when the exception was thrown, which is Bad unless a branch had
            // already set Good.
            return retQuality;
        }

        //***********************************************
        //             WriteTestModeMeasValues
        //***********************************************
        //: 
        //
        Opc.IdentifiedResult
        WriteTestModeMeasValues(
            Opc.Da.ItemValue newValue,
            Parameters parameters,
            ref Opc.Da.Quality retQuality)
        {
            // Checks a written value against this item's m_minValue and m_maxValue; nothing in
            // this method stores it. The returned result carries the item name and path, and its
            // ResultID is S_OK except for a wrong class under families 12 and 16. The range
            // verdict goes only to retQuality.
            Opc.IdentifiedResult result = new Opc.IdentifiedResult();

            //------------- Variablendefinition

            Double a_maxValue, a_minValue;

            //------------- Funktionsbeginn

            try
            {
                //----------
                // Prüfung auf komplette Gültigkeit der Parameter,
                // wenn nicht gültig, Gerät als nicht verfügbar anzeigen
                //
                result.ItemName = newValue.ItemName;
                result.ItemPath = newValue.ItemPath;
                result.ClientHandle = null;
                result.ResultID = Opc.ResultID.S_OK;
                // retQuality starts Bad, so default families, an exception or an empty OPC array
                // all end Bad while ResultID stays S_OK.
                retQuality = Opc.Da.Quality.Bad;

                switch (parameters.DeviceFamily)
                {                    
                    case 0:

                        // Families 0, 5 and 9 require the exact interface class before the range
                        // check; a mismatch gives badConfigurationError.
                        if ((parameters.ifcParam.ComClass.GetType() != typeof(SytaLin.ISO1745)))
                        {
                            //-------------
                            // Keine ISO1745-Klasse
                            //
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            break;
                        }
                        
                        //----- Max, Min Values
                        object valueMax = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        // The cast unboxes the converted object. If the conversion or the cast
                        // throws, the catch below logs it, and retQuality stays Bad.
                        a_maxValue = (Double)valueMax;
                        
                        // The bounds are inclusive. With limits 0 and 100, the values 0 and 100
                        // are Good, while 100.5 and -1 set QualityBits to uncertainEUExceeded.
                        // QualityIsGood counts that code as usable.
                        if (a_maxValue > m_maxValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        // The same newValue.Value is converted again for the lower bound, so both
                        // checks see the same number.
                        object valueMin = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        a_minValue = (Double)valueMin;
                        if (a_minValue < m_minValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        retQuality = Opc.Da.Quality.Good;
                        break;
                    case 5:
                        
                        if ((parameters.ifcParam.ComClass.GetType() != typeof(Modbus)))
                        {
                            //-------------
                            // Keine MODBUS-Klasse
                            //
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            break;
                        }

                        //----- Max, Min Values
                        object valueMax2 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        a_maxValue = (Double)valueMax2;

                        if (a_maxValue > m_maxValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        object valueMin2 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        a_minValue = (Double)valueMin2;
                        if (a_minValue < m_minValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        retQuality = Opc.Da.Quality.Good;
                        break;

                    case 9:
                        //-------------
                        // Profibus
                        //
                        if ((parameters.ifcParam.ComClass.GetType() != typeof(VeltaRen.Profibus)))
                        {
                            //-------------
                            // Keine Profibus-Klasse
                            //

                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            break;
                        }
                        //----- Max, Min Values
                        object valueMax3 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        a_maxValue = (Double)valueMax3;

                        if (a_maxValue > m_maxValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        object valueMin3 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        a_minValue = (Double)valueMin3;
                        if (a_minValue < m_minValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        retQuality = Opc.Da.Quality.Good;
                        break;

                    case 10:
                        //-------------
                        // Const
                        //                                               

                        //----- Max, Min Values
                        object valueMax4 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        // Constant items get the range check with no interface type check.
                        a_maxValue = (Double)valueMax4;

                        if (a_maxValue > m_maxValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        object valueMin4 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        a_minValue = (Double)valueMin4;
                        if (a_minValue < m_minValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        retQuality = Opc.Da.Quality.Good;
                        break;
                    case 12:
                    case 16:
                        //-------------
                        // OPC
                        // 
                        if (parameters.ifcParam.ComClass.GetType() == typeof(SytaLin.MSIOPCClientDLL))
                        {

                            if(newValue != null)
                            {
                                if(newValue.Value.GetType().IsArray)
                                {

                                    // Each element goes through ChangeValue rather than
                                    // Opc.Convert.ChangeType. A break inside this foreach leaves
                                    // only the loop, so the first out-of-range element ends the
                                    // check with uncertainEUExceeded. Each in-range element sets
                                    // Good. Example with limits 0 to 100: [10, 200, 20] stops at
                                    // 200 and never checks 20.
                                    foreach (object value in (System.Array)newValue.Value)
                                    {
                                        //----- Max, Min Values
                                        object convertValue = ChangeValue(value, typeof(Double));

                                        a_maxValue = (Double)convertValue;

                                        if(a_maxValue > m_maxValue)
                                        {
                                            retQuality = Opc.Da.Quality.Bad;
                                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                                            break;
                                        }

                                        a_minValue = (Double)convertValue;
                                        if(a_minValue < m_minValue)
                                        {
                                            retQuality = Opc.Da.Quality.Bad;
                                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                                            break;
                                        }
                                        retQuality = Opc.Da.Quality.Good;
                                    }
                                }   
                                else
                                {                             
                                    object valueMax6 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                                    a_maxValue = (Double)valueMax6;

                                    if(a_maxValue > m_maxValue)
                                    {
                                        retQuality = Opc.Da.Quality.Bad;
                                        retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                                        // No loop encloses this break, so it leaves the switch
                                        // directly.
                                        break;
                                    }
                                    object valueMin6 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                                    a_minValue = (Double)valueMin6;
                                    if(a_minValue < m_minValue)
                                    {
                                        retQuality = Opc.Da.Quality.Bad;
                                        retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                                        break;
                                    }
                                    retQuality = Opc.Da.Quality.Good;
                                }
                            }
                        }
                        else
                        {
                            //-------------
                            // Keine OPC-Klasse
                            //

                            result.ResultID = Opc.ResultID.S_FALSE;
                            // A class other than MSIOPCClientDLL is the only case that changes
                            // ResultID, to S_FALSE. QualityBits becomes badConfigurationError on
                            // top of the earlier Bad.
                            retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                            break;
                        }

                        break;
                    case 998:
                        //-------------
                        // Array
                        // 

                        //----- Max, Min Values
                        object valueMax5 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        // Array items (998) convert newValue.Value as a single number. The OPC
                        // branch is the only one that walks the elements of an array.
                        a_maxValue = (Double)valueMax5;

                        if(a_maxValue > m_maxValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        object valueMin5 = Opc.Convert.ChangeType(newValue.Value, typeof(Double));
                        a_minValue = (Double)valueMin5;
                        if(a_minValue < m_minValue)
                        {
                            retQuality = Opc.Da.Quality.Bad;
                            retQuality.QualityBits = Opc.Da.qualityBits.uncertainEUExceeded;
                            break;
                        }
                        retQuality = Opc.Da.Quality.Good;
                        break;
                    // Other families return S_OK with retQuality still Bad.
                    default:
                        break;
                }

            }
            catch (Exception Exc1)
            {
                //-------------
                // Unbehandelte Ausnahme
                //
                m_cache.AddMessageToLogFile(1,
                        "(DI43) Exception error: " + Exc1.Message);
            }


            // result is returned even after an exception logged as "(DI43)", and its ResultID then
            // still reads S_OK.
            return result;
        }

        //***********************************************
        //             QualityIsGood
        //***********************************************
        //: Funktion prüft den Parameter result
        //  auf bestimmte Quality-Bits des result z.B. auf Good, Uncertain, ...
        //  Rückgabewert:   true        : result ist gültig
        //                  false       : result ist ungültig (wurde nicht gefunden)
        //  Parameter:      result      : Ergebnis eines Lesezugriffs (Messwert mit zugehöriger Qualität)
        //                  mode        : Programmzusand beim Prüfen
        //  Exceptions:     -
        //  Vorbedingung:   -
        //  Nachbedingung:  -
        //
        bool
        QualityIsGood(
            ItemValueResult result,
            int mode)
        {
            // Parameter prüfen
            if (result == null ||
                result.ResultID.Succeeded() == false ||
                result.ResultID.Failed() == true)
                return false;

            //------
            // Qualitäten prüfen

            Opc.Da.Quality q;
            // A null result, or a ResultID that did not succeed or did fail, has already returned
            // false before the quality is examined.
            q = result.Quality;

            Opc.Da.qualityBits qb;
            qb = q.QualityBits;
            // The switch matches the full QualityBits value, so only the exact codes listed count
            // as true. Any other value reaches the final return false.
            switch (qb)
            {
                // These bad codes mean no usable value: general bad, configuration error, not
                // connected, communication failure and out of service.
                case Opc.Da.qualityBits.bad:
                case Opc.Da.qualityBits.badConfigurationError:
                case Opc.Da.qualityBits.badNotConnected:
                case Opc.Da.qualityBits.badCommFailure:
                case Opc.Da.qualityBits.badOutOfService:
                    return false;

                // True covers every listed uncertain and good code and also three bad codes:
                // device failure, sensor failure and waiting for initial data. A badSensorFailure
                // result therefore counts as usable here.
                case Opc.Da.qualityBits.badDeviceFailure:
                case Opc.Da.qualityBits.badSensorFailure:
                case Opc.Da.qualityBits.badWaitingForInitialData:
                case Opc.Da.qualityBits.uncertain:
                case Opc.Da.qualityBits.uncertainLastUsableValue:
                case Opc.Da.qualityBits.uncertainSensorNotAccurate:
                case Opc.Da.qualityBits.uncertainEUExceeded:
                case Opc.Da.qualityBits.uncertainSubNormal:
                case Opc.Da.qualityBits.good:
                case Opc.Da.qualityBits.goodLocalOverride:
                    return true;
            }
            return false;
        }

        //***********************************************
        //             GetCurrentTimeStamp
        //***********************************************
        //: 
        //
        private DateTime
        GetCurrentTimeStamp(
        object timeStamps,
        DateTime defTimeStamp,
        int index)
        {
            // Picks the timestamp for position index from timeStamps, which may be null, a
            // DateTime array or a single DateTime. Every case that cannot supply a real value
            // returns defTimeStamp.
            if (timeStamps == null)
            {
                return defTimeStamp;
            }
            // Type matches are exact. An array needs index at 0 or more and below Length, and
            // DateTime.MinValue counts as unset. With a 2-element array, index 2 or an element
            // equal to MinValue both return defTimeStamp.
            if (timeStamps.GetType() == typeof(System.DateTime[]) && index >= 0)
            {
                if (((DateTime[])timeStamps).Length > index)
                {
                    if (((DateTime[])timeStamps)[index] != DateTime.MinValue)
                    {
                        return ((DateTime[])timeStamps)[index];
                    }
                }
                return defTimeStamp;
            }
            else if (timeStamps.GetType() == typeof(System.DateTime) && index <= 0)
            {
                // A single DateTime serves only index 0 or a negative index, so index 1 returns
                // defTimeStamp. Unlike an array entry, it is returned even when it equals
                // MinValue.
                return (DateTime)timeStamps;
            }
            // Any other type of timeStamps returns defTimeStamp.
            return defTimeStamp;
        }

        #region Parameters Struct
        /// <summary>
        /// Per-item settings handed to the test-mode methods. As a struct it is copied when passed
        /// by value, as WriteTestModeMeasValues takes it. The open state that CheckOpeningTestMode
        /// changes is written to the interface object cast from ifcParam.ComClass.
        /// </summary>
        private struct Parameters
        {
            public int SamplingRate;
            public double MaxValue;
            public double MinValue;
            public double HighEU;
            public double LowEU;
            /// <summary>
            /// Fallback read value used when the interface class is wrong or m_FormelString is
            /// null. It is converted to float or to Double depending on the branch.
            /// </summary>
            public object DefValue;
            public string Formel;
            public string Function;
            


            /// <summary>
            /// Family code that selects the branch in all three test-mode methods. Code 18 is
            /// handled only by CheckOpeningTestMode.
            /// </summary>
            public short DeviceFamily;

            public short Adresse;
            public byte Interfacenummer;

            public KANALMODBUS modbus;
            public ISO1745READWRITE iso1745;
            public KANALOPC opc;
            public VeltaRen.PROFIBUSREADWRITE profibus;
            

            /// <summary>
            /// Interface settings. The test-mode code reads ComClass, ComPort, Protokoll and Nr
            /// from it, plus Speicherformat, Busformat and Offset for the registry step.
            /// </summary>
            public IFCPARAMETER ifcParam;

            public System.DateTime timeStamp;
            
            public string FreigabeKanal;
            public string FreigabeBedingung;
        }
        #endregion Parameters Struct

    }
}
