namespace TordeVel.Resources {
    internal partial class PELRAVELCommonStrings {
        
        internal static string LBL_DISPLAYNAME {
            get {
                return ResourceManager.GetString("LBL_DISPLAYNAME", resourceCulture);
            }
        }
        
        internal static string LBL_EMAILBCC {
            get {
                return ResourceManager.GetString("LBL_EMAILBCC", resourceCulture);
            }
        }
        
        internal static string LBL_EMAILCC {
            get {
                return ResourceManager.GetString("LBL_EMAILCC", resourceCulture);
            }
        }
        
        internal static string LBL_EMAILTO {
            get {
                return ResourceManager.GetString("LBL_EMAILTO", resourceCulture);
            }
        }
        
        internal static string LBL_GRADIENT {
            get {
                return ResourceManager.GetString("LBL_GRADIENT", resourceCulture);
            }
        }
        
        internal static string LBL_HELPINFOHEADER {
            get {
                return ResourceManager.GetString("LBL_HELPINFOHEADER", resourceCulture);
            }
        }
        
        internal static string LBL_HISDIR {
            get {
                return ResourceManager.GetString("LBL_HISDIR", resourceCulture);
            }
        }
        
        internal static string LBL_HISEND {
            get {
                return ResourceManager.GetString("LBL_HISEND", resourceCulture);
            }
        }
        
        internal static string LBL_HISSTART {
            get {
                return ResourceManager.GetString("LBL_HISSTART", resourceCulture);
            }
        }
        
        internal static string LBL_HISTIMESEL {
            get {
                return ResourceManager.GetString("LBL_HISTIMESEL", resourceCulture);
            }
        }
        
        internal static string LBL_IFCPROPERTIES {
            get {
                return ResourceManager.GetString("LBL_IFCPROPERTIES", resourceCulture);
            }
        }
        
        internal static string LBL_ITEM {
            get {
                return ResourceManager.GetString("LBL_ITEM", resourceCulture);
            }
        }
        
        internal static string LBL_ITEMPROPERTIES {
            get {
                return ResourceManager.GetString("LBL_ITEMPROPERTIES", resourceCulture);
            }
        }
        
        internal static string LBL_ITEMTREE {
            get {
                return ResourceManager.GetString("LBL_ITEMTREE", resourceCulture);
            }
        }
        
        internal static string LBL_KS108DIR {
            get {
                return ResourceManager.GetString("LBL_KS108DIR", resourceCulture);
            }
        }
        
        internal static string LBL_LASTTIME {
            get {
                return ResourceManager.GetString("LBL_LASTTIME", resourceCulture);
            }
        }
        
        internal static string LBL_LFTDOWNPANE {
            get {
                return ResourceManager.GetString("LBL_LFTDOWNPANE", resourceCulture);
            }
        }
        
        internal static string LBL_LICNO {
            get {
                return ResourceManager.GetString("LBL_LICNO", resourceCulture);
            }
        }
        
        internal static string LBL_LICSTATUS {
            get {
                return ResourceManager.GetString("LBL_LICSTATUS", resourceCulture);
            }
        }
        
        internal static string LBL_LOCALE2 {
            get {
                return ResourceManager.GetString("LBL_LOCALE2", resourceCulture);
            }
        }
        
        internal static string LBL_LOCALE3 {
            get {
                return ResourceManager.GetString("LBL_LOCALE3", resourceCulture);
            }
        }
        
        internal static string LBL_LOCALE4 {
            get {
                return ResourceManager.GetString("LBL_LOCALE4", resourceCulture);
            }
        }
        
        internal static string LBL_MACHINENAME {
            get {
                return ResourceManager.GetString("LBL_MACHINENAME", resourceCulture);
            }
        }
        
        internal static string LBL_MAILACTIVE {
            get {
                return ResourceManager.GetString("LBL_MAILACTIVE", resourceCulture);
            }
        }
        
        internal static string LBL_MAILTIME {
            get {
                return ResourceManager.GetString("LBL_MAILTIME", resourceCulture);
            }
        }
        
        internal static string LBL_MESSAGES {
            get {
                return ResourceManager.GetString("LBL_MESSAGES", resourceCulture);
            }
        }
        
        internal static string LBL_MI_EDIT {
            get {
                return ResourceManager.GetString("LBL_MI_EDIT", resourceCulture);
            }
        }
        
        internal static string LBL_NEWDEV {
            get {
                return ResourceManager.GetString("LBL_NEWDEV", resourceCulture);
            }
        }
        
        internal static string LBL_NEWDEVADDR {
            get {
                return ResourceManager.GetString("LBL_NEWDEVADDR", resourceCulture);
            }
        }
        
        internal static string LBL_NEWNAME {
            get {
                return ResourceManager.GetString("LBL_NEWNAME", resourceCulture);
            }
        }
        
        internal static string LBL_NEWPROGRAM {
            get {
                return ResourceManager.GetString("LBL_NEWPROGRAM", resourceCulture);
            }
        }
        
        internal static string LBL_NO {
            get {
                return ResourceManager.GetString("LBL_NO", resourceCulture);
            }
        }
        
        internal static string LBL_NOANALOG {
            get {
                return ResourceManager.GetString("LBL_NOANALOG", resourceCulture);
            }
        }
        
        internal static string LBL_NODIGITAL {
            get {
                return ResourceManager.GetString("LBL_NODIGITAL", resourceCulture);
            }
        }
        
        internal static string LBL_NOPROGS {
            get {
                return ResourceManager.GetString("LBL_NOPROGS", resourceCulture);
            }
        }
        
        internal static string LBL_NOSEGM {
            get {
                return ResourceManager.GetString("LBL_NOSEGM", resourceCulture);
            }
        }
        
        internal static string LBL_OLDNAME {
            get {
                return ResourceManager.GetString("LBL_OLDNAME", resourceCulture);
            }
        }
        
        internal static string LBL_OLDNUMBER {
            get {
                return ResourceManager.GetString("LBL_OLDNUMBER", resourceCulture);
            }
        }
        
        internal static string LBL_OPTIONS {
            get {
                return ResourceManager.GetString("LBL_OPTIONS", resourceCulture);
            }
        }
        
        internal static string LBL_PASSWORD {
            get {
                return ResourceManager.GetString("LBL_PASSWORD", resourceCulture);
            }
        }
        
        internal static string LBL_PICDIR {
            get {
                return ResourceManager.GetString("LBL_PICDIR", resourceCulture);
            }
        }
        
        internal static string LBL_PID {
            get {
                return ResourceManager.GetString("LBL_PID", resourceCulture);
            }
        }
        
        internal static string LBL_PORT {
            get {
                return ResourceManager.GetString("LBL_PORT", resourceCulture);
            }
        }
        
        internal static string LBL_PREPARESEGM {
            get {
                return ResourceManager.GetString("LBL_PREPARESEGM", resourceCulture);
            }
        }
        
        internal static string LBL_PRODUCTVERSION {
            get {
                return ResourceManager.GetString("LBL_PRODUCTVERSION", resourceCulture);
            }
        }
        
        internal static string LBL_ProgID_URL {
            get {
                return ResourceManager.GetString("LBL_ProgID_URL", resourceCulture);
            }
        }
        
        internal static string LBL_PROGRAMMER_OPC_PREFIX {
            get {
                return ResourceManager.GetString("LBL_PROGRAMMER_OPC_PREFIX", resourceCulture);
            }
        }
        
        internal static string LBL_PROGRAMMERTREE {
            get {
                return ResourceManager.GetString("LBL_PROGRAMMERTREE", resourceCulture);
            }
        }
        
        internal static string LBL_PROJECTEXPLORER {
            get {
                return ResourceManager.GetString("LBL_PROJECTEXPLORER", resourceCulture);
            }
        }
        
        internal static string LBL_PROJECTNAME {
            get {
                return ResourceManager.GetString("LBL_PROJECTNAME", resourceCulture);
            }
        }
        
        internal static string LBL_PWALARMACK {
            get {
                return ResourceManager.GetString("LBL_PWALARMACK", resourceCulture);
            }
        }
        
        internal static string LBL_PWCONFIG {
            get {
                return ResourceManager.GetString("LBL_PWCONFIG", resourceCulture);
            }
        }
        
        internal static string LBL_PWEXIT {
            get {
                return ResourceManager.GetString("LBL_PWEXIT", resourceCulture);
            }
        }
        
        internal static string LBL_PWSENDVAL {
            get {
                return ResourceManager.GetString("LBL_PWSENDVAL", resourceCulture);
            }
        }
        
        internal static string LBL_READOPTI {
            get {
                return ResourceManager.GetString("LBL_READOPTI", resourceCulture);
            }
        }
        
        internal static string LBL_REDUCTIONTIME {
            get {
                return ResourceManager.GetString("LBL_REDUCTIONTIME", resourceCulture);
            }
        }
        
        internal static string LBL_REFRESH {
            get {
                return ResourceManager.GetString("LBL_REFRESH", resourceCulture);
            }
        }
        
        internal static string LBL_REPDIR {
            get {
                return ResourceManager.GetString("LBL_REPDIR", resourceCulture);
            }
        }
        
        internal static string LBL_REPLACE {
            get {
                return ResourceManager.GetString("LBL_REPLACE", resourceCulture);
            }
        }
        
        internal static string LBL_REPLYADDRESS {
            get {
                return ResourceManager.GetString("LBL_REPLYADDRESS", resourceCulture);
            }
        }
        
        internal static string LBL_REZEPT {
            get {
                return ResourceManager.GetString("LBL_REZEPT", resourceCulture);
            }
        }
        
        internal static string LBL_REZEPTNR {
            get {
                return ResourceManager.GetString("LBL_REZEPTNR", resourceCulture);
            }
        }
        
        internal static string LBL_SEARCH {
            get {
                return ResourceManager.GetString("LBL_SEARCH", resourceCulture);
            }
        }
        
        internal static string LBL_SELECTIFC {
            get {
                return ResourceManager.GetString("LBL_SELECTIFC", resourceCulture);
            }
        }
        
        internal static string LBL_SELITEMS {
            get {
                return ResourceManager.GetString("LBL_SELITEMS", resourceCulture);
            }
        }
        
        internal static string LBL_SELPROGRAMMER {
            get {
                return ResourceManager.GetString("LBL_SELPROGRAMMER", resourceCulture);
            }
        }
        
        internal static string LBL_SEPARATOR {
            get {
                return ResourceManager.GetString("LBL_SEPARATOR", resourceCulture);
            }
        }
        
        internal static string LBL_SERVERSTATE {
            get {
                return ResourceManager.GetString("LBL_SERVERSTATE", resourceCulture);
            }
        }
        
        internal static string LBL_SERVERTYPE {
            get {
                return ResourceManager.GetString("LBL_SERVERTYPE", resourceCulture);
            }
        }
        
        internal static string LBL_SHOW_MENU {
            get {
                return ResourceManager.GetString("LBL_SHOW_MENU", resourceCulture);
            }
        }
        
        internal static string LBL_SHOW_TOOLSTRIP {
            get {
                return ResourceManager.GetString("LBL_SHOW_TOOLSTRIP", resourceCulture);
            }
        }
        
        internal static string LBL_SIMPATH {
            get {
                return ResourceManager.GetString("LBL_SIMPATH", resourceCulture);
            }
        }
        
        internal static string LBL_SLEEPAFTERREAD {
            get {
                return ResourceManager.GetString("LBL_SLEEPAFTERREAD", resourceCulture);
            }
        }
        
        internal static string LBL_SMTPSERVER {
            get {
                return ResourceManager.GetString("LBL_SMTPSERVER", resourceCulture);
            }
        }
        
        internal static string LBL_SOURCEDB {
            get {
                return ResourceManager.GetString("LBL_SOURCEDB", resourceCulture);
            }
        }
        
        internal static string LBL_SPEC {
            get {
                return ResourceManager.GetString("LBL_SPEC", resourceCulture);
            }
        }
        
        internal static string LBL_SQLINSTANCE {
            get {
                return ResourceManager.GetString("LBL_SQLINSTANCE", resourceCulture);
            }
        }
        
        internal static string LBL_SQLSECURITY {
            get {
                return ResourceManager.GetString("LBL_SQLSECURITY", resourceCulture);
            }
        }
        
        internal static string LBL_SQLSERVER {
            get {
                return ResourceManager.GetString("LBL_SQLSERVER", resourceCulture);
            }
        }
        
        internal static string LBL_SQLTIMEOUT {
            get {
                return ResourceManager.GetString("LBL_SQLTIMEOUT", resourceCulture);
            }
        }
        
        internal static string LBL_STARTAPPL {
            get {
                return ResourceManager.GetString("LBL_STARTAPPL", resourceCulture);
            }
        }
        
        internal static string LBL_STARTTIME {
            get {
                return ResourceManager.GetString("LBL_STARTTIME", resourceCulture);
            }
        }
        
        internal static string LBL_STATUS {
            get {
                return ResourceManager.GetString("LBL_STATUS", resourceCulture);
            }
        }
        
        internal static string LBL_SUBJECT {
            get {
                return ResourceManager.GetString("LBL_SUBJECT", resourceCulture);
            }
        }
        
        internal static string LBL_SYMBOLFILE {
            get {
                return ResourceManager.GetString("LBL_SYMBOLFILE", resourceCulture);
            }
        }
        
        internal static string LBL_TESTITEMDELAY {
            get {
                return ResourceManager.GetString("LBL_TESTITEMDELAY", resourceCulture);
            }
        }
        
        internal static string LBL_TESTMODE {
            get {
                return ResourceManager.GetString("LBL_TESTMODE", resourceCulture);
            }
        }
        
        internal static string LBL_TIMEBASE {
            get {
                return ResourceManager.GetString("LBL_TIMEBASE", resourceCulture);
            }
        }
        
        internal static string LBL_USER {
            get {
                return ResourceManager.GetString("LBL_USER", resourceCulture);
            }
        }
        
        internal static string LBL_USERNAME {
            get {
                return ResourceManager.GetString("LBL_USERNAME", resourceCulture);
            }
        }
        
        internal static string LBL_VENDOR {
            get {
                return ResourceManager.GetString("LBL_VENDOR", resourceCulture);
            }
        }
        
        internal static string LEFTALIGN {
            get {
                return ResourceManager.GetString("LEFTALIGN", resourceCulture);
            }
        }
        
        internal static string LIC_DEMO {
            get {
                return ResourceManager.GetString("LIC_DEMO", resourceCulture);
            }
        }
        
        internal static string LIC_ERROR {
            get {
                return ResourceManager.GetString("LIC_ERROR", resourceCulture);
            }
        }
        
        internal static string LIC_ERROR1 {
            get {
                return ResourceManager.GetString("LIC_ERROR1", resourceCulture);
            }
        }
        
        internal static string LIC_ISACTIVATED {
            get {
                return ResourceManager.GetString("LIC_ISACTIVATED", resourceCulture);
            }
        }
        
        internal static string LIC_TEST {
            get {
                return ResourceManager.GetString("LIC_TEST", resourceCulture);
            }
        }
        
        internal static string LIC_UNLIMITTED {
            get {
                return ResourceManager.GetString("LIC_UNLIMITTED", resourceCulture);
            }
        }
        
        internal static string LIC_WRONG {
            get {
                return ResourceManager.GetString("LIC_WRONG", resourceCulture);
            }
        }
        
        internal static string LIC_WRONG1 {
            get {
                return ResourceManager.GetString("LIC_WRONG1", resourceCulture);
            }
        }
        
        internal static string LicenseMI {
            get {
                return ResourceManager.GetString("LicenseMI", resourceCulture);
            }
        }
        
        internal static string LIMIT_ACTIV {
            get {
                return ResourceManager.GetString("LIMIT_ACTIV", resourceCulture);
            }
        }
        
        internal static string LIMIT_ACTIV_INFO {
            get {
                return ResourceManager.GetString("LIMIT_ACTIV_INFO", resourceCulture);
            }
        }
        
        internal static string LIMIT_BIT {
            get {
                return ResourceManager.GetString("LIMIT_BIT", resourceCulture);
            }
        }
        
        internal static string LIMIT_HI_INFO {
            get {
                return ResourceManager.GetString("LIMIT_HI_INFO", resourceCulture);
            }
        }
        
        internal static string LIMIT_HIHI_INFO {
            get {
                return ResourceManager.GetString("LIMIT_HIHI_INFO", resourceCulture);
            }
        }
        
        internal static string LIMIT_LO_INFO {
            get {
                return ResourceManager.GetString("LIMIT_LO_INFO", resourceCulture);
            }
        }
        
        internal static string LIMIT_LOLO_INFO {
            get {
                return ResourceManager.GetString("LIMIT_LOLO_INFO", resourceCulture);
            }
        }
        
        internal static string LIMIT_TEXT {
            get {
                return ResourceManager.GetString("LIMIT_TEXT", resourceCulture);
            }
        }
        
        internal static string LIMIT_VALUE {
            get {
                return ResourceManager.GetString("LIMIT_VALUE", resourceCulture);
            }
        }
        
        internal static string LINE_AREACOLOR {
            get {
                return ResourceManager.GetString("LINE_AREACOLOR", resourceCulture);
            }
        }
        
        internal static string LINE_AREACOLORDESCR {
            get {
                return ResourceManager.GetString("LINE_AREACOLORDESCR", resourceCulture);
            }
        }
        
        internal static string LINE_ARROWS {
            get {
                return ResourceManager.GetString("LINE_ARROWS", resourceCulture);
            }
        }
        
        internal static string LINE_CHARTTYPE {
            get {
                return ResourceManager.GetString("LINE_CHARTTYPE", resourceCulture);
            }
        }
        
        internal static string LINE_CHARTTYPEDESCR {
            get {
                return ResourceManager.GetString("LINE_CHARTTYPEDESCR", resourceCulture);
            }
        }
        
        internal static string LINE_COLOR {
            get {
                return ResourceManager.GetString("LINE_COLOR", resourceCulture);
            }
        }
        
        internal static string LINE_DESCR_ARROWS {
            get {
                return ResourceManager.GetString("LINE_DESCR_ARROWS", resourceCulture);
            }
        }
        
        internal static string LINE_DESCR_COLOR {
            get {
                return ResourceManager.GetString("LINE_DESCR_COLOR", resourceCulture);
            }
        }
        
        internal static string LINE_DESCR_END {
            get {
                return ResourceManager.GetString("LINE_DESCR_END", resourceCulture);
            }
        }
        
        internal static string LINE_DESCR_MID {
            get {
                return ResourceManager.GetString("LINE_DESCR_MID", resourceCulture);
            }
        }
        
        internal static string LINE_DESCR_START {
            get {
                return ResourceManager.GetString("LINE_DESCR_START", resourceCulture);
            }
        }
        
        internal static string LINE_DESCR_STYLE {
            get {
                return ResourceManager.GetString("LINE_DESCR_STYLE", resourceCulture);
            }
        }
        
        internal static string LINE_END {
            get {
                return ResourceManager.GetString("LINE_END", resourceCulture);
            }
        }
        
        internal static string LINE_FILLTYPE {
            get {
                return ResourceManager.GetString("LINE_FILLTYPE", resourceCulture);
            }
        }
        
        internal static string LINE_FILLTYPEDESCR {
            get {
                return ResourceManager.GetString("LINE_FILLTYPEDESCR", resourceCulture);
            }
        }
        
        internal static string LINE_FITSTYLE {
            get {
                return ResourceManager.GetString("LINE_FITSTYLE", resourceCulture);
            }
        }
        
        internal static string LINE_FITSTYLEDESCR {
            get {
                return ResourceManager.GetString("LINE_FITSTYLEDESCR", resourceCulture);
            }
        }
        
        internal static string LINE_HATCHCOLOR {
            get {
                return ResourceManager.GetString("LINE_HATCHCOLOR", resourceCulture);
            }
        }
        
        internal static string LINE_HATCHCOLORDESCR {
            get {
                return ResourceManager.GetString("LINE_HATCHCOLORDESCR", resourceCulture);
            }
        }
        
        internal static string LINE_HATCHSTYLE {
            get {
                return ResourceManager.GetString("LINE_HATCHSTYLE", resourceCulture);
            }
        }
        
        internal static string LINE_HATCHSTYLEDESCR {
            get {
                return ResourceManager.GetString("LINE_HATCHSTYLEDESCR", resourceCulture);
            }
        }
        
        internal static string LINE_MID {
            get {
                return ResourceManager.GetString("LINE_MID", resourceCulture);
            }
        }
        
        internal static string LINE_OTHERS {
            get {
                return ResourceManager.GetString("LINE_OTHERS", resourceCulture);
            }
        }
        
        internal static string LINE_PROPERTIES {
            get {
                return ResourceManager.GetString("LINE_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string LINE_PROPERTIES_OPTIONS {
            get {
                return ResourceManager.GetString("LINE_PROPERTIES_OPTIONS", resourceCulture);
            }
        }
        
        internal static string LINE_START {
            get {
                return ResourceManager.GetString("LINE_START", resourceCulture);
            }
        }
        
        internal static string LINE_STYLE {
            get {
                return ResourceManager.GetString("LINE_STYLE", resourceCulture);
            }
        }
        
        internal static string LINE1 {
            get {
                return ResourceManager.GetString("LINE1", resourceCulture);
            }
        }
        
        internal static string LINE10 {
            get {
                return ResourceManager.GetString("LINE10", resourceCulture);
            }
        }
        
        internal static string LINE11 {
            get {
                return ResourceManager.GetString("LINE11", resourceCulture);
            }
        }
        
        internal static string LINE12 {
            get {
                return ResourceManager.GetString("LINE12", resourceCulture);
            }
        }
        
        internal static string LINE13 {
            get {
                return ResourceManager.GetString("LINE13", resourceCulture);
            }
        }
        
        internal static string LINE14 {
            get {
                return ResourceManager.GetString("LINE14", resourceCulture);
            }
        }
        
        internal static string LINE15 {
            get {
                return ResourceManager.GetString("LINE15", resourceCulture);
            }
        }
        
        internal static string LINE16 {
            get {
                return ResourceManager.GetString("LINE16", resourceCulture);
            }
        }
        
        internal static string LINE2 {
            get {
                return ResourceManager.GetString("LINE2", resourceCulture);
            }
        }
        
        internal static string LINE3 {
            get {
                return ResourceManager.GetString("LINE3", resourceCulture);
            }
        }
        
        internal static string LINE4 {
            get {
                return ResourceManager.GetString("LINE4", resourceCulture);
            }
        }
        
        internal static string LINE5 {
            get {
                return ResourceManager.GetString("LINE5", resourceCulture);
            }
        }
        
        internal static string LINE6 {
            get {
                return ResourceManager.GetString("LINE6", resourceCulture);
            }
        }
        
        internal static string LINE7 {
            get {
                return ResourceManager.GetString("LINE7", resourceCulture);
            }
        }
        
        internal static string LINE8 {
            get {
                return ResourceManager.GetString("LINE8", resourceCulture);
            }
        }
        
        internal static string LINE9 {
            get {
                return ResourceManager.GetString("LINE9", resourceCulture);
            }
        }
        
        internal static string LineATracksMI {
            get {
                return ResourceManager.GetString("LineATracksMI", resourceCulture);
            }
        }
        
        internal static string LINECOLORPROP {
            get {
                return ResourceManager.GetString("LINECOLORPROP", resourceCulture);
            }
        }
        
        internal static string LINECOLORPROPDESCR {
            get {
                return ResourceManager.GetString("LINECOLORPROPDESCR", resourceCulture);
            }
        }
        
        internal static string LINEDIA_FRM {
            get {
                return ResourceManager.GetString("LINEDIA_FRM", resourceCulture);
            }
        }
        
        internal static string LINEDIA_OPTIONS {
            get {
                return ResourceManager.GetString("LINEDIA_OPTIONS", resourceCulture);
            }
        }
        
        internal static string LINEDIAANALOGTRACKS {
            get {
                return ResourceManager.GetString("LINEDIAANALOGTRACKS", resourceCulture);
            }
        }
        
        internal static string LineDiaATracks {
            get {
                return ResourceManager.GetString("LineDiaATracks", resourceCulture);
            }
        }
        
        internal static string LinediaConfMI {
            get {
                return ResourceManager.GetString("LinediaConfMI", resourceCulture);
            }
        }
        
        internal static string LINEDIADIGITALTRACKS {
            get {
                return ResourceManager.GetString("LINEDIADIGITALTRACKS", resourceCulture);
            }
        }
        
        internal static string LineDiaDTracks {
            get {
                return ResourceManager.GetString("LineDiaDTracks", resourceCulture);
            }
        }
        
        internal static string LineDiaMI {
            get {
                return ResourceManager.GetString("LineDiaMI", resourceCulture);
            }
        }
        
        internal static string LineDiaViewerMI {
            get {
                return ResourceManager.GetString("LineDiaViewerMI", resourceCulture);
            }
        }
        
        internal static string LineDiaXtHisMI {
            get {
                return ResourceManager.GetString("LineDiaXtHisMI", resourceCulture);
            }
        }
        
        internal static string LineDiaXtMI {
            get {
                return ResourceManager.GetString("LineDiaXtMI", resourceCulture);
            }
        }
        
        internal static string LineDiaXyMI {
            get {
                return ResourceManager.GetString("LineDiaXyMI", resourceCulture);
            }
        }
        
        internal static string LineDTracksMI {
            get {
                return ResourceManager.GetString("LineDTracksMI", resourceCulture);
            }
        }
        
        internal static string LINEPATTERNPROP {
            get {
                return ResourceManager.GetString("LINEPATTERNPROP", resourceCulture);
            }
        }
        
        internal static string LINEPATTERNPROPDESCR {
            get {
                return ResourceManager.GetString("LINEPATTERNPROPDESCR", resourceCulture);
            }
        }
        
        internal static string LINEPROPERTY {
            get {
                return ResourceManager.GetString("LINEPROPERTY", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_DESCR_LINELEN {
            get {
                return ResourceManager.GetString("LINESTYLE_DESCR_LINELEN", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_DESCR_PATTERN {
            get {
                return ResourceManager.GetString("LINESTYLE_DESCR_PATTERN", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_DESCR_SPACELEN {
            get {
                return ResourceManager.GetString("LINESTYLE_DESCR_SPACELEN", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_DESCR_WIDTH {
            get {
                return ResourceManager.GetString("LINESTYLE_DESCR_WIDTH", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_LINELEN {
            get {
                return ResourceManager.GetString("LINESTYLE_LINELEN", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_PATTERN {
            get {
                return ResourceManager.GetString("LINESTYLE_PATTERN", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_SPACELEN {
            get {
                return ResourceManager.GetString("LINESTYLE_SPACELEN", resourceCulture);
            }
        }
        
        internal static string LINESTYLE_WIDTH {
            get {
                return ResourceManager.GetString("LINESTYLE_WIDTH", resourceCulture);
            }
        }
        
        internal static string LINETHICKNPROP {
            get {
                return ResourceManager.GetString("LINETHICKNPROP", resourceCulture);
            }
        }
        
        internal static string LINETHICKNPROPDESCR {
            get {
                return ResourceManager.GetString("LINETHICKNPROPDESCR", resourceCulture);
            }
        }
        
        internal static string LO_TREE {
            get {
                return ResourceManager.GetString("LO_TREE", resourceCulture);
            }
        }
        
        internal static string LOAD_ITEMFILE {
            get {
                return ResourceManager.GetString("LOAD_ITEMFILE", resourceCulture);
            }
        }
        
        internal static string LoadFromFileMI {
            get {
                return ResourceManager.GetString("LoadFromFileMI", resourceCulture);
            }
        }
        
        internal static string LOCOLORPROP {
            get {
                return ResourceManager.GetString("LOCOLORPROP", resourceCulture);
            }
        }
        
        internal static string LOCOLORPROPDESCR {
            get {
                return ResourceManager.GetString("LOCOLORPROPDESCR", resourceCulture);
            }
        }
        
        internal static string LOGIC_OP {
            get {
                return ResourceManager.GetString("LOGIC_OP", resourceCulture);
            }
        }
        
        internal static string LOLO_TREE {
            get {
                return ResourceManager.GetString("LOLO_TREE", resourceCulture);
            }
        }
        
        internal static string LOLOCOLORPROP {
            get {
                return ResourceManager.GetString("LOLOCOLORPROP", resourceCulture);
            }
        }
        
        internal static string LOLOCOLORPROPDESCR {
            get {
                return ResourceManager.GetString("LOLOCOLORPROPDESCR", resourceCulture);
            }
        }
        
        internal static string LOSTSERVER_CONNECTION {
            get {
                return ResourceManager.GetString("LOSTSERVER_CONNECTION", resourceCulture);
            }
        }
        
        internal static string low {
            get {
                return ResourceManager.GetString("low", resourceCulture);
            }
        }
        
        internal static string LOW_RANGE {
            get {
                return ResourceManager.GetString("LOW_RANGE", resourceCulture);
            }
        }
        
        internal static string LOW_RANGE_INFO {
            get {
                return ResourceManager.GetString("LOW_RANGE_INFO", resourceCulture);
            }
        }
        
        internal static string lowlow {
            get {
                return ResourceManager.GetString("lowlow", resourceCulture);
            }
        }
        
        internal static string LOWSCALE {
            get {
                return ResourceManager.GetString("LOWSCALE", resourceCulture);
            }
        }
        
        internal static string LOWSCALE_INFO {
            get {
                return ResourceManager.GetString("LOWSCALE_INFO", resourceCulture);
            }
        }
        
        internal static string MATH {
            get {
                return ResourceManager.GetString("MATH", resourceCulture);
            }
        }
        
        internal static string MATH_ACTIV {
            get {
                return ResourceManager.GetString("MATH_ACTIV", resourceCulture);
            }
        }
        
        internal static string MATH_INFO {
            get {
                return ResourceManager.GetString("MATH_INFO", resourceCulture);
            }
        }
        
        internal static string MB_BYTEORDER {
            get {
                return ResourceManager.GetString("MB_BYTEORDER", resourceCulture);
            }
        }
        
        internal static string MB_BYTEORDER_INFO {
            get {
                return ResourceManager.GetString("MB_BYTEORDER_INFO", resourceCulture);
            }
        }
        
        internal static string MB_DECIMALS {
            get {
                return ResourceManager.GetString("MB_DECIMALS", resourceCulture);
            }
        }
        
        internal static string MB_DECIMALS_INFO {
            get {
                return ResourceManager.GetString("MB_DECIMALS_INFO", resourceCulture);
            }
        }
        
        internal static string MB_FORMAT_INFO {
            get {
                return ResourceManager.GetString("MB_FORMAT_INFO", resourceCulture);
            }
        }
        
        internal static string MEAS_TREE {
            get {
                return ResourceManager.GetString("MEAS_TREE", resourceCulture);
            }
        }
        
        internal static string MEASVAL {
            get {
                return ResourceManager.GetString("MEASVAL", resourceCulture);
            }
        }
        
        internal static string MEMADDR {
            get {
                return ResourceManager.GetString("MEMADDR", resourceCulture);
            }
        }
        
        internal static string MEMADDR_INFO {
            get {
                return ResourceManager.GetString("MEMADDR_INFO", resourceCulture);
            }
        }
        
        internal static string MEMFORMAT {
            get {
                return ResourceManager.GetString("MEMFORMAT", resourceCulture);
            }
        }
        
        internal static string MEMFORMAT_INFO {
            get {
                return ResourceManager.GetString("MEMFORMAT_INFO", resourceCulture);
            }
        }
        
        internal static string MessageListMI {
            get {
                return ResourceManager.GetString("MessageListMI", resourceCulture);
            }
        }
        
        internal static string MODBUSINDEX {
            get {
                return ResourceManager.GetString("MODBUSINDEX", resourceCulture);
            }
        }
        
        internal static string MODBUSINDEX_INFO {
            get {
                return ResourceManager.GetString("MODBUSINDEX_INFO", resourceCulture);
            }
        }
        
        internal static string MODIFY {
            get {
                return ResourceManager.GetString("MODIFY", resourceCulture);
            }
        }
        
        internal static string MonthHisLineMI {
            get {
                return ResourceManager.GetString("MonthHisLineMI", resourceCulture);
            }
        }
        
        internal static string MonthRepBothMI {
            get {
                return ResourceManager.GetString("MonthRepBothMI", resourceCulture);
            }
        }
        
        internal static string MonthRepGraphicMI {
            get {
                return ResourceManager.GetString("MonthRepGraphicMI", resourceCulture);
            }
        }
        
        internal static string MonthRepMI {
            get {
                return ResourceManager.GetString("MonthRepMI", resourceCulture);
            }
        }
    }
}
