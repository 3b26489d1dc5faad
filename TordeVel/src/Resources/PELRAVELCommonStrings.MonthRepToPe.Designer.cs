namespace TordeVel.Resources {
    internal partial class PELRAVELCommonStrings {
        
        internal static string MonthRepTableMI {
            get {
                return ResourceManager.GetString("MonthRepTableMI", resourceCulture);
            }
        }
        
        internal static string MSG_ALARMACK {
            get {
                return ResourceManager.GetString("MSG_ALARMACK", resourceCulture);
            }
        }
        
        internal static string MSG_BASEDIRNOTEXIST {
            get {
                return ResourceManager.GetString("MSG_BASEDIRNOTEXIST", resourceCulture);
            }
        }
        
        internal static string MSG_BYZERO {
            get {
                return ResourceManager.GetString("MSG_BYZERO", resourceCulture);
            }
        }
        
        internal static string MSG_CANNOTDELKS108 {
            get {
                return ResourceManager.GetString("MSG_CANNOTDELKS108", resourceCulture);
            }
        }
        
        internal static string MSG_CONFIGDB1 {
            get {
                return ResourceManager.GetString("MSG_CONFIGDB1", resourceCulture);
            }
        }
        
        internal static string MSG_CONFIGDB2 {
            get {
                return ResourceManager.GetString("MSG_CONFIGDB2", resourceCulture);
            }
        }
        
        internal static string MSG_CONNECTPROBLEM {
            get {
                return ResourceManager.GetString("MSG_CONNECTPROBLEM", resourceCulture);
            }
        }
        
        internal static string MSG_COPY {
            get {
                return ResourceManager.GetString("MSG_COPY", resourceCulture);
            }
        }
        
        internal static string MSG_COPYDEV {
            get {
                return ResourceManager.GetString("MSG_COPYDEV", resourceCulture);
            }
        }
        
        internal static string MSG_COPYOK {
            get {
                return ResourceManager.GetString("MSG_COPYOK", resourceCulture);
            }
        }
        
        internal static string MSG_COPYSIM108OK {
            get {
                return ResourceManager.GetString("MSG_COPYSIM108OK", resourceCulture);
            }
        }
        
        internal static string MSG_DATADIRNOTEXIST {
            get {
                return ResourceManager.GetString("MSG_DATADIRNOTEXIST", resourceCulture);
            }
        }
        
        internal static string MSG_DEL {
            get {
                return ResourceManager.GetString("MSG_DEL", resourceCulture);
            }
        }
        
        internal static string MSG_DELDEVICE {
            get {
                return ResourceManager.GetString("MSG_DELDEVICE", resourceCulture);
            }
        }
        
        internal static string MSG_DELETE {
            get {
                return ResourceManager.GetString("MSG_DELETE", resourceCulture);
            }
        }
        
        internal static string MSG_DELETEPROG {
            get {
                return ResourceManager.GetString("MSG_DELETEPROG", resourceCulture);
            }
        }
        
        internal static string MSG_DELETESEGM {
            get {
                return ResourceManager.GetString("MSG_DELETESEGM", resourceCulture);
            }
        }
        
        internal static string MSG_DELIFC {
            get {
                return ResourceManager.GetString("MSG_DELIFC", resourceCulture);
            }
        }
        
        internal static string MSG_DELPROGRAMMER {
            get {
                return ResourceManager.GetString("MSG_DELPROGRAMMER", resourceCulture);
            }
        }
        
        internal static string MSG_DELPROJECT {
            get {
                return ResourceManager.GetString("MSG_DELPROJECT", resourceCulture);
            }
        }
        
        internal static string MSG_DISCONNECT {
            get {
                return ResourceManager.GetString("MSG_DISCONNECT", resourceCulture);
            }
        }
        
        internal static string MSG_DOALARMACK {
            get {
                return ResourceManager.GetString("MSG_DOALARMACK", resourceCulture);
            }
        }
        
        internal static string MSG_DOCLOSING {
            get {
                return ResourceManager.GetString("MSG_DOCLOSING", resourceCulture);
            }
        }
        
        internal static string MSG_DOCLOSING1 {
            get {
                return ResourceManager.GetString("MSG_DOCLOSING1", resourceCulture);
            }
        }
        
        internal static string MSG_DOCLOSINGSERVER {
            get {
                return ResourceManager.GetString("MSG_DOCLOSINGSERVER", resourceCulture);
            }
        }
        
        internal static string MSG_DOWNLOADOK {
            get {
                return ResourceManager.GetString("MSG_DOWNLOADOK", resourceCulture);
            }
        }
        
        internal static string MSG_DOWNLOADSIM108OK {
            get {
                return ResourceManager.GetString("MSG_DOWNLOADSIM108OK", resourceCulture);
            }
        }
        
        internal static string MSG_ERROR {
            get {
                return ResourceManager.GetString("MSG_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_ERRORCOPYING {
            get {
                return ResourceManager.GetString("MSG_ERRORCOPYING", resourceCulture);
            }
        }
        
        internal static string MSG_ERRORDOWNLOADING {
            get {
                return ResourceManager.GetString("MSG_ERRORDOWNLOADING", resourceCulture);
            }
        }
        
        internal static string MSG_ERRORENDDOWNLOAD {
            get {
                return ResourceManager.GetString("MSG_ERRORENDDOWNLOAD", resourceCulture);
            }
        }
        
        internal static string MSG_ERRORENDUPLOAD {
            get {
                return ResourceManager.GetString("MSG_ERRORENDUPLOAD", resourceCulture);
            }
        }
        
        internal static string MSG_ERRORSTARTDOWNLOAD {
            get {
                return ResourceManager.GetString("MSG_ERRORSTARTDOWNLOAD", resourceCulture);
            }
        }
        
        internal static string MSG_ERRORSTARTUPLOAD {
            get {
                return ResourceManager.GetString("MSG_ERRORSTARTUPLOAD", resourceCulture);
            }
        }
        
        internal static string MSG_ERRORUPLOADING {
            get {
                return ResourceManager.GetString("MSG_ERRORUPLOADING", resourceCulture);
            }
        }
        
        internal static string MSG_EXITFUNCTION {
            get {
                return ResourceManager.GetString("MSG_EXITFUNCTION", resourceCulture);
            }
        }
        
        internal static string MSG_FORMULARERROR {
            get {
                return ResourceManager.GetString("MSG_FORMULARERROR", resourceCulture);
            }
        }
        
        internal static string MSG_FORMULAREXEPTION {
            get {
                return ResourceManager.GetString("MSG_FORMULAREXEPTION", resourceCulture);
            }
        }
        
        internal static string MSG_HISABORT {
            get {
                return ResourceManager.GetString("MSG_HISABORT", resourceCulture);
            }
        }
        
        internal static string MSG_HISGRPDEL {
            get {
                return ResourceManager.GetString("MSG_HISGRPDEL", resourceCulture);
            }
        }
        
        internal static string MSG_INFO {
            get {
                return ResourceManager.GetString("MSG_INFO", resourceCulture);
            }
        }
        
        internal static string MSG_INVALIDCHAR {
            get {
                return ResourceManager.GetString("MSG_INVALIDCHAR", resourceCulture);
            }
        }
        
        internal static string MSG_INVALIDRANGE {
            get {
                return ResourceManager.GetString("MSG_INVALIDRANGE", resourceCulture);
            }
        }
        
        internal static string MSG_ISINERROR {
            get {
                return ResourceManager.GetString("MSG_ISINERROR", resourceCulture);
            }
        }
        
        internal static string MSG_ITEMDELETE {
            get {
                return ResourceManager.GetString("MSG_ITEMDELETE", resourceCulture);
            }
        }
        
        internal static string MSG_NEGATIVEVALUE {
            get {
                return ResourceManager.GetString("MSG_NEGATIVEVALUE", resourceCulture);
            }
        }
        
        internal static string MSG_NO_SERVER {
            get {
                return ResourceManager.GetString("MSG_NO_SERVER", resourceCulture);
            }
        }
        
        internal static string MSG_NO_SUBSCRIPTION {
            get {
                return ResourceManager.GetString("MSG_NO_SUBSCRIPTION", resourceCulture);
            }
        }
        
        internal static string MSG_NOCLOSING {
            get {
                return ResourceManager.GetString("MSG_NOCLOSING", resourceCulture);
            }
        }
        
        internal static string MSG_NOOPEN {
            get {
                return ResourceManager.GetString("MSG_NOOPEN", resourceCulture);
            }
        }
        
        internal static string MSG_NOSERVER {
            get {
                return ResourceManager.GetString("MSG_NOSERVER", resourceCulture);
            }
        }
        
        internal static string MSG_NOTCONNECTED {
            get {
                return ResourceManager.GetString("MSG_NOTCONNECTED", resourceCulture);
            }
        }
        
        internal static string MSG_NOTEXIST {
            get {
                return ResourceManager.GetString("MSG_NOTEXIST", resourceCulture);
            }
        }
        
        internal static string MSG_NOTWRITTEN {
            get {
                return ResourceManager.GetString("MSG_NOTWRITTEN", resourceCulture);
            }
        }
        
        internal static string MSG_ONLYONEDEV {
            get {
                return ResourceManager.GetString("MSG_ONLYONEDEV", resourceCulture);
            }
        }
        
        internal static string MSG_ONLYONEIFC {
            get {
                return ResourceManager.GetString("MSG_ONLYONEIFC", resourceCulture);
            }
        }
        
        internal static string MSG_OVERFLOW {
            get {
                return ResourceManager.GetString("MSG_OVERFLOW", resourceCulture);
            }
        }
        
        internal static string MSG_PROGDIAERROR {
            get {
                return ResourceManager.GetString("MSG_PROGDIAERROR", resourceCulture);
            }
        }
        
        internal static string MSG_PROGDIAERROR2 {
            get {
                return ResourceManager.GetString("MSG_PROGDIAERROR2", resourceCulture);
            }
        }
        
        internal static string MSG_PROJECT {
            get {
                return ResourceManager.GetString("MSG_PROJECT", resourceCulture);
            }
        }
        
        internal static string MSG_PROJECTEXIST {
            get {
                return ResourceManager.GetString("MSG_PROJECTEXIST", resourceCulture);
            }
        }
        
        internal static string MSG_SAFETY {
            get {
                return ResourceManager.GetString("MSG_SAFETY", resourceCulture);
            }
        }
        
        internal static string MSG_SAMEGROUP {
            get {
                return ResourceManager.GetString("MSG_SAMEGROUP", resourceCulture);
            }
        }
        
        internal static string MSG_SAVECONFIG {
            get {
                return ResourceManager.GetString("MSG_SAVECONFIG", resourceCulture);
            }
        }
        
        internal static string MSG_SAVEDB {
            get {
                return ResourceManager.GetString("MSG_SAVEDB", resourceCulture);
            }
        }
        
        internal static string MSG_SAVEDBONCLOSE {
            get {
                return ResourceManager.GetString("MSG_SAVEDBONCLOSE", resourceCulture);
            }
        }
        
        internal static string MSG_SECUREINFO {
            get {
                return ResourceManager.GetString("MSG_SECUREINFO", resourceCulture);
            }
        }
        
        internal static string MSG_SYNTAXERROR {
            get {
                return ResourceManager.GetString("MSG_SYNTAXERROR", resourceCulture);
            }
        }
        
        internal static string MSG_TOOMANYIFC {
            get {
                return ResourceManager.GetString("MSG_TOOMANYIFC", resourceCulture);
            }
        }
        
        internal static string MSG_TOOMANYIFC1 {
            get {
                return ResourceManager.GetString("MSG_TOOMANYIFC1", resourceCulture);
            }
        }
        
        internal static string MSG_TWODECIMALPOINTS {
            get {
                return ResourceManager.GetString("MSG_TWODECIMALPOINTS", resourceCulture);
            }
        }
        
        internal static string MSG_UNEXPECTED {
            get {
                return ResourceManager.GetString("MSG_UNEXPECTED", resourceCulture);
            }
        }
        
        internal static string MSG_UNEXPECTEDCHAR {
            get {
                return ResourceManager.GetString("MSG_UNEXPECTEDCHAR", resourceCulture);
            }
        }
        
        internal static string MSG_UNKNOWNITEM {
            get {
                return ResourceManager.GetString("MSG_UNKNOWNITEM", resourceCulture);
            }
        }
        
        internal static string MSG_UPLOADOK {
            get {
                return ResourceManager.GetString("MSG_UPLOADOK", resourceCulture);
            }
        }
        
        internal static string MSG_UPLOADSIMOK {
            get {
                return ResourceManager.GetString("MSG_UPLOADSIMOK", resourceCulture);
            }
        }
        
        internal static string MSG_WRONGIFC {
            get {
                return ResourceManager.GetString("MSG_WRONGIFC", resourceCulture);
            }
        }
        
        internal static string PELRAVEL_CONFIGFILES {
            get {
                return ResourceManager.GetString("PELRAVEL_CONFIGFILES", resourceCulture);
            }
        }
        
        internal static string MSIFUN_ACTIV {
            get {
                return ResourceManager.GetString("MSIFUN_ACTIV", resourceCulture);
            }
        }
        
        internal static string MSIFUN_ACTIV_INFO {
            get {
                return ResourceManager.GetString("MSIFUN_ACTIV_INFO", resourceCulture);
            }
        }
        
        internal static string MSIFUNC {
            get {
                return ResourceManager.GetString("MSIFUNC", resourceCulture);
            }
        }
        
        internal static string MSIFUNCTION {
            get {
                return ResourceManager.GetString("MSIFUNCTION", resourceCulture);
            }
        }
        
        internal static string MSIFUNCTION_INFO {
            get {
                return ResourceManager.GetString("MSIFUNCTION_INFO", resourceCulture);
            }
        }
        
        internal static string GardeRen {
            get {
                return ResourceManager.GetString("GardeRen", resourceCulture);
            }
        }
        
        internal static string MSIPRGEDVERS4_NOTSTARTED {
            get {
                return ResourceManager.GetString("MSIPRGEDVERS4_NOTSTARTED", resourceCulture);
            }
        }
        
        internal static string MSIPRGEDVERS4_NOTSTARTEDINFO {
            get {
                return ResourceManager.GetString("MSIPRGEDVERS4_NOTSTARTEDINFO", resourceCulture);
            }
        }
        
        internal static string MSIPRGEDVERS4_STARTED {
            get {
                return ResourceManager.GetString("MSIPRGEDVERS4_STARTED", resourceCulture);
            }
        }
        
        internal static string MSIPRGEDVERS4_TERMINATED {
            get {
                return ResourceManager.GetString("MSIPRGEDVERS4_TERMINATED", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_ITEMS_ERROR {
            get {
                return ResourceManager.GetString("MULTIPLE_ITEMS_ERROR", resourceCulture);
            }
        }
        
        internal static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        internal static string NAME_INFO {
            get {
                return ResourceManager.GetString("NAME_INFO", resourceCulture);
            }
        }
        
        internal static string NANOSEC {
            get {
                return ResourceManager.GetString("NANOSEC", resourceCulture);
            }
        }
        
        internal static string neuToolStripButton {
            get {
                return ResourceManager.GetString("neuToolStripButton", resourceCulture);
            }
        }
        
        internal static string NEW_EXPORTITEMNAME {
            get {
                return ResourceManager.GetString("NEW_EXPORTITEMNAME", resourceCulture);
            }
        }
        
        internal static string newLinesButton {
            get {
                return ResourceManager.GetString("newLinesButton", resourceCulture);
            }
        }
        
        internal static string NewLineTimeMI {
            get {
                return ResourceManager.GetString("NewLineTimeMI", resourceCulture);
            }
        }
        
        internal static string NEWNAMEFRM {
            get {
                return ResourceManager.GetString("NEWNAMEFRM", resourceCulture);
            }
        }
        
        internal static string newProjectMI {
            get {
                return ResourceManager.GetString("newProjectMI", resourceCulture);
            }
        }
        
        internal static string NewReceipeMI {
            get {
                return ResourceManager.GetString("NewReceipeMI", resourceCulture);
            }
        }
        
        internal static string NewTLB {
            get {
                return ResourceManager.GetString("NewTLB", resourceCulture);
            }
        }
        
        internal static string newTrackLineButton {
            get {
                return ResourceManager.GetString("newTrackLineButton", resourceCulture);
            }
        }
        
        internal static string NEWVALUE {
            get {
                return ResourceManager.GetString("NEWVALUE", resourceCulture);
            }
        }
        
        internal static string NEXTTIMETOTRY {
            get {
                return ResourceManager.GetString("NEXTTIMETOTRY", resourceCulture);
            }
        }
        
        internal static string NICE_NOTSTARTED {
            get {
                return ResourceManager.GetString("NICE_NOTSTARTED", resourceCulture);
            }
        }
        
        internal static string NICE_NOTSTARTEDINFO {
            get {
                return ResourceManager.GetString("NICE_NOTSTARTEDINFO", resourceCulture);
            }
        }
        
        internal static string NICE_STARTED {
            get {
                return ResourceManager.GetString("NICE_STARTED", resourceCulture);
            }
        }
        
        internal static string NICE_TERMINATED {
            get {
                return ResourceManager.GetString("NICE_TERMINATED", resourceCulture);
            }
        }
        
        internal static string NO_FILES {
            get {
                return ResourceManager.GetString("NO_FILES", resourceCulture);
            }
        }
        
        internal static string NO_HISDATA {
            get {
                return ResourceManager.GetString("NO_HISDATA", resourceCulture);
            }
        }
        
        internal static string NO_RECIPEDIR {
            get {
                return ResourceManager.GetString("NO_RECIPEDIR", resourceCulture);
            }
        }
        
        internal static string NO_SERVER {
            get {
                return ResourceManager.GetString("NO_SERVER", resourceCulture);
            }
        }
        
        internal static string NOACTIVEDIA {
            get {
                return ResourceManager.GetString("NOACTIVEDIA", resourceCulture);
            }
        }
        
        internal static string NOADD {
            get {
                return ResourceManager.GetString("NOADD", resourceCulture);
            }
        }
        
        internal static string NOADD_INFO {
            get {
                return ResourceManager.GetString("NOADD_INFO", resourceCulture);
            }
        }
        
        internal static string NOATRACKS {
            get {
                return ResourceManager.GetString("NOATRACKS", resourceCulture);
            }
        }
        
        internal static string NOATRACKS_INFO {
            get {
                return ResourceManager.GetString("NOATRACKS_INFO", resourceCulture);
            }
        }
        
        internal static string NODTRACKS {
            get {
                return ResourceManager.GetString("NODTRACKS", resourceCulture);
            }
        }
        
        internal static string NODTRACKS_INFO {
            get {
                return ResourceManager.GetString("NODTRACKS_INFO", resourceCulture);
            }
        }
        
        internal static string NOGROUPS {
            get {
                return ResourceManager.GetString("NOGROUPS", resourceCulture);
            }
        }
        
        internal static string NOMORE_SERVER {
            get {
                return ResourceManager.GetString("NOMORE_SERVER", resourceCulture);
            }
        }
        
        internal static string NONE {
            get {
                return ResourceManager.GetString("NONE", resourceCulture);
            }
        }
        
        internal static string NOPROGS {
            get {
                return ResourceManager.GetString("NOPROGS", resourceCulture);
            }
        }
        
        internal static string NOPROGS_INFO {
            get {
                return ResourceManager.GetString("NOPROGS_INFO", resourceCulture);
            }
        }
        
        internal static string NOSEGM {
            get {
                return ResourceManager.GetString("NOSEGM", resourceCulture);
            }
        }
        
        internal static string NOSEGM_INFO {
            get {
                return ResourceManager.GetString("NOSEGM_INFO", resourceCulture);
            }
        }
        
        internal static string OBJECT_BORDERED {
            get {
                return ResourceManager.GetString("OBJECT_BORDERED", resourceCulture);
            }
        }
        
        internal static string OBJECT_BRDCOL {
            get {
                return ResourceManager.GetString("OBJECT_BRDCOL", resourceCulture);
            }
        }
        
        internal static string OBJECT_DESCR_HEIGHT {
            get {
                return ResourceManager.GetString("OBJECT_DESCR_HEIGHT", resourceCulture);
            }
        }
        
        internal static string OBJECT_DESCR_LOCATION {
            get {
                return ResourceManager.GetString("OBJECT_DESCR_LOCATION", resourceCulture);
            }
        }
        
        internal static string OBJECT_DESCR_TXTFNT {
            get {
                return ResourceManager.GetString("OBJECT_DESCR_TXTFNT", resourceCulture);
            }
        }
        
        internal static string OBJECT_DESCR_WIDTH {
            get {
                return ResourceManager.GetString("OBJECT_DESCR_WIDTH", resourceCulture);
            }
        }
        
        internal static string OBJECT_FILLCOL {
            get {
                return ResourceManager.GetString("OBJECT_FILLCOL", resourceCulture);
            }
        }
        
        internal static string OBJECT_FILLED {
            get {
                return ResourceManager.GetString("OBJECT_FILLED", resourceCulture);
            }
        }
        
        internal static string OBJECT_HEIGHT {
            get {
                return ResourceManager.GetString("OBJECT_HEIGHT", resourceCulture);
            }
        }
        
        internal static string OBJECT_LOCATION {
            get {
                return ResourceManager.GetString("OBJECT_LOCATION", resourceCulture);
            }
        }
        
        internal static string OBJECT_MODE {
            get {
                return ResourceManager.GetString("OBJECT_MODE", resourceCulture);
            }
        }
        
        internal static string OBJECT_MODE_DESCR_TEXT {
            get {
                return ResourceManager.GetString("OBJECT_MODE_DESCR_TEXT", resourceCulture);
            }
        }
        
        internal static string OBJECT_TEXT {
            get {
                return ResourceManager.GetString("OBJECT_TEXT", resourceCulture);
            }
        }
        
        internal static string OBJECT_TXTCOL {
            get {
                return ResourceManager.GetString("OBJECT_TXTCOL", resourceCulture);
            }
        }
        
        internal static string OBJECT_TXTFNT {
            get {
                return ResourceManager.GetString("OBJECT_TXTFNT", resourceCulture);
            }
        }
        
        internal static string OBJECT_WIDTH {
            get {
                return ResourceManager.GetString("OBJECT_WIDTH", resourceCulture);
            }
        }
        
        internal static string OFFSET {
            get {
                return ResourceManager.GetString("OFFSET", resourceCulture);
            }
        }
        
        internal static string OPC_ORGITEM {
            get {
                return ResourceManager.GetString("OPC_ORGITEM", resourceCulture);
            }
        }
        
        internal static string OPCITEM {
            get {
                return ResourceManager.GetString("OPCITEM", resourceCulture);
            }
        }
        
        internal static string OPCITEM_INFO {
            get {
                return ResourceManager.GetString("OPCITEM_INFO", resourceCulture);
            }
        }
        
        internal static string OPCNODE {
            get {
                return ResourceManager.GetString("OPCNODE", resourceCulture);
            }
        }
        
        internal static string OPCNODE_INFO {
            get {
                return ResourceManager.GetString("OPCNODE_INFO", resourceCulture);
            }
        }
        
        internal static string OPCSERVER {
            get {
                return ResourceManager.GetString("OPCSERVER", resourceCulture);
            }
        }
        
        internal static string OPCSERVER_INFO {
            get {
                return ResourceManager.GetString("OPCSERVER_INFO", resourceCulture);
            }
        }
        
        internal static string OPENERROR {
            get {
                return ResourceManager.GetString("OPENERROR", resourceCulture);
            }
        }
        
        internal static string OpenMI {
            get {
                return ResourceManager.GetString("OpenMI", resourceCulture);
            }
        }
        
        internal static string OpenProcessFile {
            get {
                return ResourceManager.GetString("OpenProcessFile", resourceCulture);
            }
        }
        
        internal static string openProjectMI {
            get {
                return ResourceManager.GetString("openProjectMI", resourceCulture);
            }
        }
        
        internal static string OpenReportFile {
            get {
                return ResourceManager.GetString("OpenReportFile", resourceCulture);
            }
        }
        
        internal static string OpenTLB {
            get {
                return ResourceManager.GetString("OpenTLB", resourceCulture);
            }
        }
        
        internal static string opt_draw {
            get {
                return ResourceManager.GetString("opt_draw", resourceCulture);
            }
        }
        
        internal static string OptionMI {
            get {
                return ResourceManager.GetString("OptionMI", resourceCulture);
            }
        }
        
        internal static string OutputMI {
            get {
                return ResourceManager.GetString("OutputMI", resourceCulture);
            }
        }
        
        internal static string OVERVIEW_FURNACE {
            get {
                return ResourceManager.GetString("OVERVIEW_FURNACE", resourceCulture);
            }
        }
        
        internal static string page_setup {
            get {
                return ResourceManager.GetString("page_setup", resourceCulture);
            }
        }
        
        internal static string PARAMETERDATEN {
            get {
                return ResourceManager.GetString("PARAMETERDATEN", resourceCulture);
            }
        }
        
        internal static string PARITY {
            get {
                return ResourceManager.GetString("PARITY", resourceCulture);
            }
        }
        
        internal static string PARITY_EVEN {
            get {
                return ResourceManager.GetString("PARITY_EVEN", resourceCulture);
            }
        }
        
        internal static string PARITY_INFO {
            get {
                return ResourceManager.GetString("PARITY_INFO", resourceCulture);
            }
        }
        
        internal static string PARITY_NONE {
            get {
                return ResourceManager.GetString("PARITY_NONE", resourceCulture);
            }
        }
        
        internal static string PARITY_ODD {
            get {
                return ResourceManager.GetString("PARITY_ODD", resourceCulture);
            }
        }
        
        internal static string PasteTLB {
            get {
                return ResourceManager.GetString("PasteTLB", resourceCulture);
            }
        }
        
        internal static string PATH_NOTCREATED {
            get {
                return ResourceManager.GetString("PATH_NOTCREATED", resourceCulture);
            }
        }
        
        internal static string PB_BOARD {
            get {
                return ResourceManager.GetString("PB_BOARD", resourceCulture);
            }
        }
        
        internal static string PB_BOARD_INFO {
            get {
                return ResourceManager.GetString("PB_BOARD_INFO", resourceCulture);
            }
        }
        
        internal static string PB_FLOAT {
            get {
                return ResourceManager.GetString("PB_FLOAT", resourceCulture);
            }
        }
        
        internal static string PB_HILO {
            get {
                return ResourceManager.GetString("PB_HILO", resourceCulture);
            }
        }
        
        internal static string PB_INTEL {
            get {
                return ResourceManager.GetString("PB_INTEL", resourceCulture);
            }
        }
        
        internal static string PB_LOHI {
            get {
                return ResourceManager.GetString("PB_LOHI", resourceCulture);
            }
        }
        
        internal static string PB_MEMADDR_INFO {
            get {
                return ResourceManager.GetString("PB_MEMADDR_INFO", resourceCulture);
            }
        }
        
        internal static string PB_SBYTE {
            get {
                return ResourceManager.GetString("PB_SBYTE", resourceCulture);
            }
        }
        
        internal static string PB_SLONG {
            get {
                return ResourceManager.GetString("PB_SLONG", resourceCulture);
            }
        }
        
        internal static string PB_STANDARD {
            get {
                return ResourceManager.GetString("PB_STANDARD", resourceCulture);
            }
        }
        
        internal static string PB_SWORD {
            get {
                return ResourceManager.GetString("PB_SWORD", resourceCulture);
            }
        }
        
        internal static string PB_UBYTE {
            get {
                return ResourceManager.GetString("PB_UBYTE", resourceCulture);
            }
        }
        
        internal static string PB_ULONG {
            get {
                return ResourceManager.GetString("PB_ULONG", resourceCulture);
            }
        }
        
        internal static string PB_UWORD {
            get {
                return ResourceManager.GetString("PB_UWORD", resourceCulture);
            }
        }
        
        internal static string PdfExportMI {
            get {
                return ResourceManager.GetString("PdfExportMI", resourceCulture);
            }
        }
        
        internal static string pdfToolStripButton {
            get {
                return ResourceManager.GetString("pdfToolStripButton", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Max {
            get {
                return ResourceManager.GetString("PE_ATrack1Max", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Max_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack1Max_INFO", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Min {
            get {
                return ResourceManager.GetString("PE_ATrack1Min", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Min_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack1Min_INFO", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Title {
            get {
                return ResourceManager.GetString("PE_ATrack1Title", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Title_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack1Title_INFO", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Unit {
            get {
                return ResourceManager.GetString("PE_ATrack1Unit", resourceCulture);
            }
        }
        
        internal static string PE_ATrack1Unit_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack1Unit_INFO", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Max {
            get {
                return ResourceManager.GetString("PE_ATrack2Max", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Max_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack2Max_INFO", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Min {
            get {
                return ResourceManager.GetString("PE_ATrack2Min", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Min_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack2Min_INFO", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Title {
            get {
                return ResourceManager.GetString("PE_ATrack2Title", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Title_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack2Title_INFO", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Unit {
            get {
                return ResourceManager.GetString("PE_ATrack2Unit", resourceCulture);
            }
        }
        
        internal static string PE_ATrack2Unit_INFO {
            get {
                return ResourceManager.GetString("PE_ATrack2Unit_INFO", resourceCulture);
            }
        }
        
        internal static string PE_BIT1 {
            get {
                return ResourceManager.GetString("PE_BIT1", resourceCulture);
            }
        }
        
        internal static string PE_BIT1_INFO {
            get {
                return ResourceManager.GetString("PE_BIT1_INFO", resourceCulture);
            }
        }
        
        internal static string PE_BIT2 {
            get {
                return ResourceManager.GetString("PE_BIT2", resourceCulture);
            }
        }
        
        internal static string PE_BIT2_INFO {
            get {
                return ResourceManager.GetString("PE_BIT2_INFO", resourceCulture);
            }
        }
        
        internal static string PE_BIT3 {
            get {
                return ResourceManager.GetString("PE_BIT3", resourceCulture);
            }
        }
        
        internal static string PE_BIT3_INFO3 {
            get {
                return ResourceManager.GetString("PE_BIT3_INFO3", resourceCulture);
            }
        }
        
        internal static string PE_BIT4 {
            get {
                return ResourceManager.GetString("PE_BIT4", resourceCulture);
            }
        }
        
        internal static string PE_BIT4_INFO {
            get {
                return ResourceManager.GetString("PE_BIT4_INFO", resourceCulture);
            }
        }
        
        internal static string PE_BIT5 {
            get {
                return ResourceManager.GetString("PE_BIT5", resourceCulture);
            }
        }
        
        internal static string PE_BIT5_INFO {
            get {
                return ResourceManager.GetString("PE_BIT5_INFO", resourceCulture);
            }
        }
        
        internal static string PE_BIT6 {
            get {
                return ResourceManager.GetString("PE_BIT6", resourceCulture);
            }
        }
        
        internal static string PE_BIT6_INFO {
            get {
                return ResourceManager.GetString("PE_BIT6_INFO", resourceCulture);
            }
        }
        
        internal static string PE_BIT7 {
            get {
                return ResourceManager.GetString("PE_BIT7", resourceCulture);
            }
        }
        
        internal static string PE_BIT7_INFO {
            get {
                return ResourceManager.GetString("PE_BIT7_INFO", resourceCulture);
            }
        }
        
        internal static string PE_BIT8 {
            get {
                return ResourceManager.GetString("PE_BIT8", resourceCulture);
            }
        }
        
        internal static string PE_BIT8_INFO {
            get {
                return ResourceManager.GetString("PE_BIT8_INFO", resourceCulture);
            }
        }
    }
}
