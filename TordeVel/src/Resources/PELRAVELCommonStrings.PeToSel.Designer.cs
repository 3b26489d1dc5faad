namespace TordeVel.Resources {
    internal partial class PELRAVELCommonStrings {
        
        internal static string PE_BW {
            get {
                return ResourceManager.GetString("PE_BW", resourceCulture);
            }
        }
        
        internal static string PE_DTIME {
            get {
                return ResourceManager.GetString("PE_DTIME", resourceCulture);
            }
        }
        
        internal static string PE_ET_BAND {
            get {
                return ResourceManager.GetString("PE_ET_BAND", resourceCulture);
            }
        }
        
        internal static string PE_ET_BEZ {
            get {
                return ResourceManager.GetString("PE_ET_BEZ", resourceCulture);
            }
        }
        
        internal static string PE_ET_CH1HB {
            get {
                return ResourceManager.GetString("PE_ET_CH1HB", resourceCulture);
            }
        }
        
        internal static string PE_ET_CH1HB_DESCR {
            get {
                return ResourceManager.GetString("PE_ET_CH1HB_DESCR", resourceCulture);
            }
        }
        
        internal static string PE_ET_CH1HB_DESCR1 {
            get {
                return ResourceManager.GetString("PE_ET_CH1HB_DESCR1", resourceCulture);
            }
        }
        
        internal static string PE_ET_CH1HB1 {
            get {
                return ResourceManager.GetString("PE_ET_CH1HB1", resourceCulture);
            }
        }
        
        internal static string PE_ET_CH2HB {
            get {
                return ResourceManager.GetString("PE_ET_CH2HB", resourceCulture);
            }
        }
        
        internal static string PE_ET_CH2HB_DESCR {
            get {
                return ResourceManager.GetString("PE_ET_CH2HB_DESCR", resourceCulture);
            }
        }
        
        internal static string PE_ET_CYCLES {
            get {
                return ResourceManager.GetString("PE_ET_CYCLES", resourceCulture);
            }
        }
        
        internal static string PE_ET_CYCLES_DESCR {
            get {
                return ResourceManager.GetString("PE_ET_CYCLES_DESCR", resourceCulture);
            }
        }
        
        internal static string PE_ET_DWELL_UNITS {
            get {
                return ResourceManager.GetString("PE_ET_DWELL_UNITS", resourceCulture);
            }
        }
        
        internal static string PE_ET_DWELL_UNITS_DESCR {
            get {
                return ResourceManager.GetString("PE_ET_DWELL_UNITS_DESCR", resourceCulture);
            }
        }
        
        internal static string PE_ET_ENDTYPE {
            get {
                return ResourceManager.GetString("PE_ET_ENDTYPE", resourceCulture);
            }
        }
        
        internal static string PE_ET_GOBACKCYC {
            get {
                return ResourceManager.GetString("PE_ET_GOBACKCYC", resourceCulture);
            }
        }
        
        internal static string PE_ET_GOBACKSEG {
            get {
                return ResourceManager.GetString("PE_ET_GOBACKSEG", resourceCulture);
            }
        }
        
        internal static string PE_ET_HB {
            get {
                return ResourceManager.GetString("PE_ET_HB", resourceCulture);
            }
        }
        
        internal static string PE_ET_HB_DESCR {
            get {
                return ResourceManager.GetString("PE_ET_HB_DESCR", resourceCulture);
            }
        }
        
        internal static string PE_ET_HB_DESCR1 {
            get {
                return ResourceManager.GetString("PE_ET_HB_DESCR1", resourceCulture);
            }
        }
        
        internal static string PE_ET_HB1 {
            get {
                return ResourceManager.GetString("PE_ET_HB1", resourceCulture);
            }
        }
        
        internal static string PE_ET_HBDIFF {
            get {
                return ResourceManager.GetString("PE_ET_HBDIFF", resourceCulture);
            }
        }
        
        internal static string PE_ET_HBHIGH {
            get {
                return ResourceManager.GetString("PE_ET_HBHIGH", resourceCulture);
            }
        }
        
        internal static string PE_ET_HBLOW {
            get {
                return ResourceManager.GetString("PE_ET_HBLOW", resourceCulture);
            }
        }
        
        internal static string PE_ET_HBOFF {
            get {
                return ResourceManager.GetString("PE_ET_HBOFF", resourceCulture);
            }
        }
        
        internal static string PE_ET_HIGH {
            get {
                return ResourceManager.GetString("PE_ET_HIGH", resourceCulture);
            }
        }
        
        internal static string PE_ET_HOLD {
            get {
                return ResourceManager.GetString("PE_ET_HOLD", resourceCulture);
            }
        }
        
        internal static string PE_ET_HOLDBACK {
            get {
                return ResourceManager.GetString("PE_ET_HOLDBACK", resourceCulture);
            }
        }
        
        internal static string PE_ET_Holdtime {
            get {
                return ResourceManager.GetString("PE_ET_Holdtime", resourceCulture);
            }
        }
        
        internal static string PE_ET_HOUR {
            get {
                return ResourceManager.GetString("PE_ET_HOUR", resourceCulture);
            }
        }
        
        internal static string PE_ET_LOW {
            get {
                return ResourceManager.GetString("PE_ET_LOW", resourceCulture);
            }
        }
        
        internal static string PE_ET_MIN {
            get {
                return ResourceManager.GetString("PE_ET_MIN", resourceCulture);
            }
        }
        
        internal static string PE_ET_NAME {
            get {
                return ResourceManager.GetString("PE_ET_NAME", resourceCulture);
            }
        }
        
        internal static string PE_ET_OFF {
            get {
                return ResourceManager.GetString("PE_ET_OFF", resourceCulture);
            }
        }
        
        internal static string PE_ET_PROGNAME {
            get {
                return ResourceManager.GetString("PE_ET_PROGNAME", resourceCulture);
            }
        }
        
        internal static string PE_ET_PROGNAME_DESCR {
            get {
                return ResourceManager.GetString("PE_ET_PROGNAME_DESCR", resourceCulture);
            }
        }
        
        internal static string PE_ET_RAMP_UNITS {
            get {
                return ResourceManager.GetString("PE_ET_RAMP_UNITS", resourceCulture);
            }
        }
        
        internal static string PE_ET_RAMP_UNITS_DESCR {
            get {
                return ResourceManager.GetString("PE_ET_RAMP_UNITS_DESCR", resourceCulture);
            }
        }
        
        internal static string PE_ET_RESET {
            get {
                return ResourceManager.GetString("PE_ET_RESET", resourceCulture);
            }
        }
        
        internal static string PE_ET_SAFEOP {
            get {
                return ResourceManager.GetString("PE_ET_SAFEOP", resourceCulture);
            }
        }
        
        internal static string PE_ET_SEC {
            get {
                return ResourceManager.GetString("PE_ET_SEC", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPCALL {
            get {
                return ResourceManager.GetString("PE_ET_TYPCALL", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPEEND {
            get {
                return ResourceManager.GetString("PE_ET_TYPEEND", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPEHOLD {
            get {
                return ResourceManager.GetString("PE_ET_TYPEHOLD", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPEJUMP {
            get {
                return ResourceManager.GetString("PE_ET_TYPEJUMP", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPEND {
            get {
                return ResourceManager.GetString("PE_ET_TYPEND", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPERATE {
            get {
                return ResourceManager.GetString("PE_ET_TYPERATE", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPETIME {
            get {
                return ResourceManager.GetString("PE_ET_TYPETIME", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPEWAIT {
            get {
                return ResourceManager.GetString("PE_ET_TYPEWAIT", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPGOBACK {
            get {
                return ResourceManager.GetString("PE_ET_TYPGOBACK", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPHANDOUT {
            get {
                return ResourceManager.GetString("PE_ET_TYPHANDOUT", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPHOLD {
            get {
                return ResourceManager.GetString("PE_ET_TYPHOLD", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPRATE {
            get {
                return ResourceManager.GetString("PE_ET_TYPRATE", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPTIME {
            get {
                return ResourceManager.GetString("PE_ET_TYPTIME", resourceCulture);
            }
        }
        
        internal static string PE_ET_TYPWAIT {
            get {
                return ResourceManager.GetString("PE_ET_TYPWAIT", resourceCulture);
            }
        }
        
        internal static string PE_ET_USERVAL {
            get {
                return ResourceManager.GetString("PE_ET_USERVAL", resourceCulture);
            }
        }
        
        internal static string PE_ET_VALUE {
            get {
                return ResourceManager.GetString("PE_ET_VALUE", resourceCulture);
            }
        }
        
        internal static string PE_GRAD {
            get {
                return ResourceManager.GetString("PE_GRAD", resourceCulture);
            }
        }
        
        internal static string PE_NODECS {
            get {
                return ResourceManager.GetString("PE_NODECS", resourceCulture);
            }
        }
        
        internal static string PE_NODECS_INFO {
            get {
                return ResourceManager.GetString("PE_NODECS_INFO", resourceCulture);
            }
        }
        
        internal static string PE_OTIME {
            get {
                return ResourceManager.GetString("PE_OTIME", resourceCulture);
            }
        }
        
        internal static string PE_SEGM {
            get {
                return ResourceManager.GetString("PE_SEGM", resourceCulture);
            }
        }
        
        internal static string PE_SEGTYPE {
            get {
                return ResourceManager.GetString("PE_SEGTYPE", resourceCulture);
            }
        }
        
        internal static string PE_SETVAL {
            get {
                return ResourceManager.GetString("PE_SETVAL", resourceCulture);
            }
        }
        
        internal static string PE_TIME {
            get {
                return ResourceManager.GetString("PE_TIME", resourceCulture);
            }
        }
        
        internal static string PE_TOTAL {
            get {
                return ResourceManager.GetString("PE_TOTAL", resourceCulture);
            }
        }
        
        internal static string PE_TYPEGRAD {
            get {
                return ResourceManager.GetString("PE_TYPEGRAD", resourceCulture);
            }
        }
        
        internal static string PE_TYPEGRADWAIT {
            get {
                return ResourceManager.GetString("PE_TYPEGRADWAIT", resourceCulture);
            }
        }
        
        internal static string PE_TYPEHOLD {
            get {
                return ResourceManager.GetString("PE_TYPEHOLD", resourceCulture);
            }
        }
        
        internal static string PE_TYPEHOLDWAIT {
            get {
                return ResourceManager.GetString("PE_TYPEHOLDWAIT", resourceCulture);
            }
        }
        
        internal static string PE_TYPEJUMP {
            get {
                return ResourceManager.GetString("PE_TYPEJUMP", resourceCulture);
            }
        }
        
        internal static string PE_TYPEJUMPWAIT {
            get {
                return ResourceManager.GetString("PE_TYPEJUMPWAIT", resourceCulture);
            }
        }
        
        internal static string PE_TYPETIME {
            get {
                return ResourceManager.GetString("PE_TYPETIME", resourceCulture);
            }
        }
        
        internal static string PE_TYPETIMEWAIT {
            get {
                return ResourceManager.GetString("PE_TYPETIMEWAIT", resourceCulture);
            }
        }
        
        internal static string PE_TYPREND {
            get {
                return ResourceManager.GetString("PE_TYPREND", resourceCulture);
            }
        }
        
        internal static string PickChildrenMI {
            get {
                return ResourceManager.GetString("PickChildrenMI", resourceCulture);
            }
        }
        
        internal static string PickMI {
            get {
                return ResourceManager.GetString("PickMI", resourceCulture);
            }
        }
        
        internal static string PID {
            get {
                return ResourceManager.GetString("PID", resourceCulture);
            }
        }
        
        internal static string PID_CHECKERROR {
            get {
                return ResourceManager.GetString("PID_CHECKERROR", resourceCulture);
            }
        }
        
        internal static string POGRAMMER_DEFNAME {
            get {
                return ResourceManager.GetString("POGRAMMER_DEFNAME", resourceCulture);
            }
        }
        
        internal static string PORT {
            get {
                return ResourceManager.GetString("PORT", resourceCulture);
            }
        }
        
        internal static string PORT_INFO {
            get {
                return ResourceManager.GetString("PORT_INFO", resourceCulture);
            }
        }
        
        internal static string print {
            get {
                return ResourceManager.GetString("print", resourceCulture);
            }
        }
        
        internal static string PrintMI {
            get {
                return ResourceManager.GetString("PrintMI", resourceCulture);
            }
        }
        
        internal static string PrintPageSetupMI {
            get {
                return ResourceManager.GetString("PrintPageSetupMI", resourceCulture);
            }
        }
        
        internal static string PrintPreviewMI {
            get {
                return ResourceManager.GetString("PrintPreviewMI", resourceCulture);
            }
        }
        
        internal static string ProcessDiaMI {
            get {
                return ResourceManager.GetString("ProcessDiaMI", resourceCulture);
            }
        }
        
        internal static string PROG_GROUP {
            get {
                return ResourceManager.GetString("PROG_GROUP", resourceCulture);
            }
        }
        
        internal static string PROG_GROUP_INFO {
            get {
                return ResourceManager.GetString("PROG_GROUP_INFO", resourceCulture);
            }
        }
        
        internal static string PROG_ID {
            get {
                return ResourceManager.GetString("PROG_ID", resourceCulture);
            }
        }
        
        internal static string PROG_ID_INFO {
            get {
                return ResourceManager.GetString("PROG_ID_INFO", resourceCulture);
            }
        }
        
        internal static string PROG_NAME {
            get {
                return ResourceManager.GetString("PROG_NAME", resourceCulture);
            }
        }
        
        internal static string PROG_NAME_INFO {
            get {
                return ResourceManager.GetString("PROG_NAME_INFO", resourceCulture);
            }
        }
        
        internal static string PROG_XAXIS {
            get {
                return ResourceManager.GetString("PROG_XAXIS", resourceCulture);
            }
        }
        
        internal static string PROG_YAXIS {
            get {
                return ResourceManager.GetString("PROG_YAXIS", resourceCulture);
            }
        }
        
        internal static string PROGR_DEVADDR {
            get {
                return ResourceManager.GetString("PROGR_DEVADDR", resourceCulture);
            }
        }
        
        internal static string PROGR_FBNO {
            get {
                return ResourceManager.GetString("PROGR_FBNO", resourceCulture);
            }
        }
        
        internal static string PROGR_FBSEGMENTE {
            get {
                return ResourceManager.GetString("PROGR_FBSEGMENTE", resourceCulture);
            }
        }
        
        internal static string PROGR_GRAD {
            get {
                return ResourceManager.GetString("PROGR_GRAD", resourceCulture);
            }
        }
        
        internal static string PROGR_JUMP {
            get {
                return ResourceManager.GetString("PROGR_JUMP", resourceCulture);
            }
        }
        
        internal static string PROGR_MAXVAL {
            get {
                return ResourceManager.GetString("PROGR_MAXVAL", resourceCulture);
            }
        }
        
        internal static string PROGR_MINVAL {
            get {
                return ResourceManager.GetString("PROGR_MINVAL", resourceCulture);
            }
        }
        
        internal static string PROGR_PRGNO {
            get {
                return ResourceManager.GetString("PROGR_PRGNO", resourceCulture);
            }
        }
        
        internal static string PROGR_TIME_TRACK1 {
            get {
                return ResourceManager.GetString("PROGR_TIME_TRACK1", resourceCulture);
            }
        }
        
        internal static string PROGR_TRACKNAME {
            get {
                return ResourceManager.GetString("PROGR_TRACKNAME", resourceCulture);
            }
        }
        
        internal static string PROGR_TRACKNO {
            get {
                return ResourceManager.GetString("PROGR_TRACKNO", resourceCulture);
            }
        }
        
        internal static string PROGR_TRACKTYPE {
            get {
                return ResourceManager.GetString("PROGR_TRACKTYPE", resourceCulture);
            }
        }
        
        internal static string ProgramEitorMI {
            get {
                return ResourceManager.GetString("ProgramEitorMI", resourceCulture);
            }
        }
        
        internal static string PROGRAMMER_CHECKERROR {
            get {
                return ResourceManager.GetString("PROGRAMMER_CHECKERROR", resourceCulture);
            }
        }
        
        internal static string PROGRAMMER_ERR {
            get {
                return ResourceManager.GetString("PROGRAMMER_ERR", resourceCulture);
            }
        }
        
        internal static string PROJECT_WITHCANCEL {
            get {
                return ResourceManager.GetString("PROJECT_WITHCANCEL", resourceCulture);
            }
        }
        
        internal static string PROJECT_WITHOK {
            get {
                return ResourceManager.GetString("PROJECT_WITHOK", resourceCulture);
            }
        }
        
        internal static string PROJECTCHANGED {
            get {
                return ResourceManager.GetString("PROJECTCHANGED", resourceCulture);
            }
        }
        
        internal static string ProjectDataMI {
            get {
                return ResourceManager.GetString("ProjectDataMI", resourceCulture);
            }
        }
        
        internal static string ProjectViewTLB {
            get {
                return ResourceManager.GetString("ProjectViewTLB", resourceCulture);
            }
        }
        
        internal static string PropertyPages_TOOLTIP {
            get {
                return ResourceManager.GetString("PropertyPages_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string propsMI {
            get {
                return ResourceManager.GetString("propsMI", resourceCulture);
            }
        }
        
        internal static string PROT_ARITHM {
            get {
                return ResourceManager.GetString("PROT_ARITHM", resourceCulture);
            }
        }
        
        internal static string PROT_CANBUS {
            get {
                return ResourceManager.GetString("PROT_CANBUS", resourceCulture);
            }
        }
        
        internal static string PROT_EGATE {
            get {
                return ResourceManager.GetString("PROT_EGATE", resourceCulture);
            }
        }
        
        internal static string PROT_ISO1745 {
            get {
                return ResourceManager.GetString("PROT_ISO1745", resourceCulture);
            }
        }
        
        internal static string PROT_ISO1745ETH {
            get {
                return ResourceManager.GetString("PROT_ISO1745ETH", resourceCulture);
            }
        }
        
        internal static string PROT_ISO1745EXT {
            get {
                return ResourceManager.GetString("PROT_ISO1745EXT", resourceCulture);
            }
        }
        
        internal static string PROT_ISO1745IQT {
            get {
                return ResourceManager.GetString("PROT_ISO1745IQT", resourceCulture);
            }
        }
        
        internal static string PROT_ISOPROFIBUS {
            get {
                return ResourceManager.GetString("PROT_ISOPROFIBUS", resourceCulture);
            }
        }
        
        internal static string PROT_ISOPROFIBUSX {
            get {
                return ResourceManager.GetString("PROT_ISOPROFIBUSX", resourceCulture);
            }
        }
        
        internal static string PROT_MODBUS {
            get {
                return ResourceManager.GetString("PROT_MODBUS", resourceCulture);
            }
        }
        
        internal static string PROT_MODBUSETH {
            get {
                return ResourceManager.GetString("PROT_MODBUSETH", resourceCulture);
            }
        }
        
        internal static string PROT_MODBUSPBUSK {
            get {
                return ResourceManager.GetString("PROT_MODBUSPBUSK", resourceCulture);
            }
        }
        
        internal static string PROT_MODBUSTCPIP {
            get {
                return ResourceManager.GetString("PROT_MODBUSTCPIP", resourceCulture);
            }
        }
        
        internal static string PROT_OPC {
            get {
                return ResourceManager.GetString("PROT_OPC", resourceCulture);
            }
        }
        
        internal static string PROT_PROFIBUS {
            get {
                return ResourceManager.GetString("PROT_PROFIBUS", resourceCulture);
            }
        }
        
        internal static string PROT_PROFIBUSX {
            get {
                return ResourceManager.GetString("PROT_PROFIBUSX", resourceCulture);
            }
        }
        
        internal static string PW_ADMIN {
            get {
                return ResourceManager.GetString("PW_ADMIN", resourceCulture);
            }
        }
        
        internal static string PW_NONE {
            get {
                return ResourceManager.GetString("PW_NONE", resourceCulture);
            }
        }
        
        internal static string PW_PASSW1 {
            get {
                return ResourceManager.GetString("PW_PASSW1", resourceCulture);
            }
        }
        
        internal static string PW_PASSW2 {
            get {
                return ResourceManager.GetString("PW_PASSW2", resourceCulture);
            }
        }
        
        internal static string PW_PASSW3 {
            get {
                return ResourceManager.GetString("PW_PASSW3", resourceCulture);
            }
        }
        
        internal static string PW_PUSER {
            get {
                return ResourceManager.GetString("PW_PUSER", resourceCulture);
            }
        }
        
        internal static string PW_USER {
            get {
                return ResourceManager.GetString("PW_USER", resourceCulture);
            }
        }
        
        internal static string PW_USER_WRONG {
            get {
                return ResourceManager.GetString("PW_USER_WRONG", resourceCulture);
            }
        }
        
        internal static string PW_USER1 {
            get {
                return ResourceManager.GetString("PW_USER1", resourceCulture);
            }
        }
        
        internal static string PW_USER2 {
            get {
                return ResourceManager.GetString("PW_USER2", resourceCulture);
            }
        }
        
        internal static string PW_USER3 {
            get {
                return ResourceManager.GetString("PW_USER3", resourceCulture);
            }
        }
        
        internal static string QUALITY {
            get {
                return ResourceManager.GetString("QUALITY", resourceCulture);
            }
        }
        
        internal static string QUALITY_DESCR_HEADER {
            get {
                return ResourceManager.GetString("QUALITY_DESCR_HEADER", resourceCulture);
            }
        }
        
        internal static string QUALITY_HEADER {
            get {
                return ResourceManager.GetString("QUALITY_HEADER", resourceCulture);
            }
        }
        
        internal static string RADTODEG {
            get {
                return ResourceManager.GetString("RADTODEG", resourceCulture);
            }
        }
        
        internal static string RANGE {
            get {
                return ResourceManager.GetString("RANGE", resourceCulture);
            }
        }
        
        internal static string RANGE_TREE {
            get {
                return ResourceManager.GetString("RANGE_TREE", resourceCulture);
            }
        }
        
        internal static string RB_AVERAGE {
            get {
                return ResourceManager.GetString("RB_AVERAGE", resourceCulture);
            }
        }
        
        internal static string RB_ENDINTV {
            get {
                return ResourceManager.GetString("RB_ENDINTV", resourceCulture);
            }
        }
        
        internal static string RB_MAXIMUM {
            get {
                return ResourceManager.GetString("RB_MAXIMUM", resourceCulture);
            }
        }
        
        internal static string RB_MINIMUM {
            get {
                return ResourceManager.GetString("RB_MINIMUM", resourceCulture);
            }
        }
        
        internal static string RB_STARTEND {
            get {
                return ResourceManager.GetString("RB_STARTEND", resourceCulture);
            }
        }
        
        internal static string RB_STARTINTV {
            get {
                return ResourceManager.GetString("RB_STARTINTV", resourceCulture);
            }
        }
        
        internal static string RB_SUM {
            get {
                return ResourceManager.GetString("RB_SUM", resourceCulture);
            }
        }
        
        internal static string RB_TIMAVERAGE {
            get {
                return ResourceManager.GetString("RB_TIMAVERAGE", resourceCulture);
            }
        }
        
        internal static string RB_TIMESUM {
            get {
                return ResourceManager.GetString("RB_TIMESUM", resourceCulture);
            }
        }
        
        internal static string RBTN_AUTOPREFIX {
            get {
                return ResourceManager.GetString("RBTN_AUTOPREFIX", resourceCulture);
            }
        }
        
        internal static string RBTN_CREATEOWNCH {
            get {
                return ResourceManager.GetString("RBTN_CREATEOWNCH", resourceCulture);
            }
        }
        
        internal static string RBTN_DATABASE {
            get {
                return ResourceManager.GetString("RBTN_DATABASE", resourceCulture);
            }
        }
        
        internal static string RBTN_INPUTPREFIX {
            get {
                return ResourceManager.GetString("RBTN_INPUTPREFIX", resourceCulture);
            }
        }
        
        internal static string RBTN_ITEMBROWSEN {
            get {
                return ResourceManager.GetString("RBTN_ITEMBROWSEN", resourceCulture);
            }
        }
        
        internal static string RBTN_NOPREFIX {
            get {
                return ResourceManager.GetString("RBTN_NOPREFIX", resourceCulture);
            }
        }
        
        internal static string RBTN_PROGRAMMERMAN {
            get {
                return ResourceManager.GetString("RBTN_PROGRAMMERMAN", resourceCulture);
            }
        }
        
        internal static string RBTN_PROGRAMMERSYMBOL {
            get {
                return ResourceManager.GetString("RBTN_PROGRAMMERSYMBOL", resourceCulture);
            }
        }
        
        internal static string RBTN_SYMBOLIMP {
            get {
                return ResourceManager.GetString("RBTN_SYMBOLIMP", resourceCulture);
            }
        }
        
        internal static string RBTN_USEEXISTING {
            get {
                return ResourceManager.GetString("RBTN_USEEXISTING", resourceCulture);
            }
        }
        
        internal static string READ {
            get {
                return ResourceManager.GetString("READ", resourceCulture);
            }
        }
        
        internal static string READ_WRITE {
            get {
                return ResourceManager.GetString("READ_WRITE", resourceCulture);
            }
        }
        
        internal static string READCODE {
            get {
                return ResourceManager.GetString("READCODE", resourceCulture);
            }
        }
        
        internal static string READCODE_INFO {
            get {
                return ResourceManager.GetString("READCODE_INFO", resourceCulture);
            }
        }
        
        internal static string READERR_DSEGMENT {
            get {
                return ResourceManager.GetString("READERR_DSEGMENT", resourceCulture);
            }
        }
        
        internal static string READERR_DSTARTVALUE {
            get {
                return ResourceManager.GetString("READERR_DSTARTVALUE", resourceCulture);
            }
        }
        
        internal static string READERR_SEGMENT {
            get {
                return ResourceManager.GetString("READERR_SEGMENT", resourceCulture);
            }
        }
        
        internal static string READERR_STARTVALUE {
            get {
                return ResourceManager.GetString("READERR_STARTVALUE", resourceCulture);
            }
        }
        
        internal static string READERROR {
            get {
                return ResourceManager.GetString("READERROR", resourceCulture);
            }
        }
        
        internal static string READRECIPE {
            get {
                return ResourceManager.GetString("READRECIPE", resourceCulture);
            }
        }
        
        internal static string RECEIPEFILES {
            get {
                return ResourceManager.GetString("RECEIPEFILES", resourceCulture);
            }
        }
        
        internal static string RECONNECTED_SERVER {
            get {
                return ResourceManager.GetString("RECONNECTED_SERVER", resourceCulture);
            }
        }
        
        internal static string RemoveItemMI {
            get {
                return ResourceManager.GetString("RemoveItemMI", resourceCulture);
            }
        }
        
        internal static string REMOVEITEMSFRM {
            get {
                return ResourceManager.GetString("REMOVEITEMSFRM", resourceCulture);
            }
        }
        
        internal static string RemoveLineItemMI {
            get {
                return ResourceManager.GetString("RemoveLineItemMI", resourceCulture);
            }
        }
        
        internal static string RenameReceipeMI {
            get {
                return ResourceManager.GetString("RenameReceipeMI", resourceCulture);
            }
        }
        
        internal static string REPORTFILE {
            get {
                return ResourceManager.GetString("REPORTFILE", resourceCulture);
            }
        }
        
        internal static string ReportMI {
            get {
                return ResourceManager.GetString("ReportMI", resourceCulture);
            }
        }
        
        internal static string ResetLineMI {
            get {
                return ResourceManager.GetString("ResetLineMI", resourceCulture);
            }
        }
        
        internal static string ResetTimeLineMI {
            get {
                return ResourceManager.GetString("ResetTimeLineMI", resourceCulture);
            }
        }
        
        internal static string RESULTID {
            get {
                return ResourceManager.GetString("RESULTID", resourceCulture);
            }
        }
        
        internal static string RETRY {
            get {
                return ResourceManager.GetString("RETRY", resourceCulture);
            }
        }
        
        internal static string RETRY_INFO {
            get {
                return ResourceManager.GetString("RETRY_INFO", resourceCulture);
            }
        }
        
        internal static string RIGHTALIGN {
            get {
                return ResourceManager.GetString("RIGHTALIGN", resourceCulture);
            }
        }
        
        internal static string ROW_ORIENTATED {
            get {
                return ResourceManager.GetString("ROW_ORIENTATED", resourceCulture);
            }
        }
        
        internal static string S_CLAMP {
            get {
                return ResourceManager.GetString("S_CLAMP", resourceCulture);
            }
        }
        
        internal static string S_DATAQUEUEOVERFLOW {
            get {
                return ResourceManager.GetString("S_DATAQUEUEOVERFLOW", resourceCulture);
            }
        }
        
        internal static string S_FALSE {
            get {
                return ResourceManager.GetString("S_FALSE", resourceCulture);
            }
        }
        
        internal static string S_OK {
            get {
                return ResourceManager.GetString("S_OK", resourceCulture);
            }
        }
        
        internal static string S_UNSUPPORTEDRATE {
            get {
                return ResourceManager.GetString("S_UNSUPPORTEDRATE", resourceCulture);
            }
        }
        
        internal static string SAVE_APPL {
            get {
                return ResourceManager.GetString("SAVE_APPL", resourceCulture);
            }
        }
        
        internal static string save_as {
            get {
                return ResourceManager.GetString("save_as", resourceCulture);
            }
        }
        
        internal static string SaveAsMI {
            get {
                return ResourceManager.GetString("SaveAsMI", resourceCulture);
            }
        }
        
        internal static string SAVEERROR {
            get {
                return ResourceManager.GetString("SAVEERROR", resourceCulture);
            }
        }
        
        internal static string SAVEFILE {
            get {
                return ResourceManager.GetString("SAVEFILE", resourceCulture);
            }
        }
        
        internal static string saveLinesButton {
            get {
                return ResourceManager.GetString("saveLinesButton", resourceCulture);
            }
        }
        
        internal static string SaveMI {
            get {
                return ResourceManager.GetString("SaveMI", resourceCulture);
            }
        }
        
        internal static string SaveProcessFile {
            get {
                return ResourceManager.GetString("SaveProcessFile", resourceCulture);
            }
        }
        
        internal static string saveProjectMI {
            get {
                return ResourceManager.GetString("saveProjectMI", resourceCulture);
            }
        }
        
        internal static string SaveReportFile {
            get {
                return ResourceManager.GetString("SaveReportFile", resourceCulture);
            }
        }
        
        internal static string SaveTLB {
            get {
                return ResourceManager.GetString("SaveTLB", resourceCulture);
            }
        }
        
        internal static string SaveToFileMI {
            get {
                return ResourceManager.GetString("SaveToFileMI", resourceCulture);
            }
        }
        
        internal static string saveTrackLInesButton {
            get {
                return ResourceManager.GetString("saveTrackLInesButton", resourceCulture);
            }
        }
        
        internal static string SAW_FUNC {
            get {
                return ResourceManager.GetString("SAW_FUNC", resourceCulture);
            }
        }
        
        internal static string SCALESTART {
            get {
                return ResourceManager.GetString("SCALESTART", resourceCulture);
            }
        }
        
        internal static string SCALESTART_INFO {
            get {
                return ResourceManager.GetString("SCALESTART_INFO", resourceCulture);
            }
        }
        
        internal static string SCALETIME {
            get {
                return ResourceManager.GetString("SCALETIME", resourceCulture);
            }
        }
        
        internal static string SCALETIME_INFO {
            get {
                return ResourceManager.GetString("SCALETIME_INFO", resourceCulture);
            }
        }
        
        internal static string SearchAndReplaceMI {
            get {
                return ResourceManager.GetString("SearchAndReplaceMI", resourceCulture);
            }
        }
        
        internal static string SELALARMTIME {
            get {
                return ResourceManager.GetString("SELALARMTIME", resourceCulture);
            }
        }
        
        internal static string SELECTITEM_CAP {
            get {
                return ResourceManager.GetString("SELECTITEM_CAP", resourceCulture);
            }
        }
        
        internal static string SelectLanguageMI {
            get {
                return ResourceManager.GetString("SelectLanguageMI", resourceCulture);
            }
        }
        
        internal static string SelectProjectMI {
            get {
                return ResourceManager.GetString("SelectProjectMI", resourceCulture);
            }
        }
    }
}
