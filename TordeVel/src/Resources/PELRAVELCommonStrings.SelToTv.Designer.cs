namespace TordeVel.Resources {
    internal partial class PELRAVELCommonStrings {
        
        internal static string SELHISITEM {
            get {
                return ResourceManager.GetString("SELHISITEM", resourceCulture);
            }
        }
        
        internal static string SELITEMS {
            get {
                return ResourceManager.GetString("SELITEMS", resourceCulture);
            }
        }
        
        internal static string SENDRECIPEFRM {
            get {
                return ResourceManager.GetString("SENDRECIPEFRM", resourceCulture);
            }
        }
        
        internal static string SendSingleValueMI {
            get {
                return ResourceManager.GetString("SendSingleValueMI", resourceCulture);
            }
        }
        
        internal static string SendToAllValuesMI {
            get {
                return ResourceManager.GetString("SendToAllValuesMI", resourceCulture);
            }
        }
        
        internal static string SERVER_NOTSTARTED {
            get {
                return ResourceManager.GetString("SERVER_NOTSTARTED", resourceCulture);
            }
        }
        
        internal static string SERVER_SHUTDOWN {
            get {
                return ResourceManager.GetString("SERVER_SHUTDOWN", resourceCulture);
            }
        }
        
        internal static string SERVERSTATE {
            get {
                return ResourceManager.GetString("SERVERSTATE", resourceCulture);
            }
        }
        
        internal static string set_default {
            get {
                return ResourceManager.GetString("set_default", resourceCulture);
            }
        }
        
        internal static string SettingsBlueEdit {
            get {
                return ResourceManager.GetString("SettingsBlueEdit", resourceCulture);
            }
        }
        
        internal static string SHOW_AckTime {
            get {
                return ResourceManager.GetString("SHOW_AckTime", resourceCulture);
            }
        }
        
        internal static string SHOW_ALRTEXT {
            get {
                return ResourceManager.GetString("SHOW_ALRTEXT", resourceCulture);
            }
        }
        
        internal static string SHOW_COMMENT {
            get {
                return ResourceManager.GetString("SHOW_COMMENT", resourceCulture);
            }
        }
        
        internal static string SHOW_DESCR_AckTime {
            get {
                return ResourceManager.GetString("SHOW_DESCR_AckTime", resourceCulture);
            }
        }
        
        internal static string SHOW_DESCR_ALRTEXT {
            get {
                return ResourceManager.GetString("SHOW_DESCR_ALRTEXT", resourceCulture);
            }
        }
        
        internal static string SHOW_DESCR_COMMENT {
            get {
                return ResourceManager.GetString("SHOW_DESCR_COMMENT", resourceCulture);
            }
        }
        
        internal static string SHOW_DESCR_PID {
            get {
                return ResourceManager.GetString("SHOW_DESCR_PID", resourceCulture);
            }
        }
        
        internal static string SHOW_DESCR_QUALITY {
            get {
                return ResourceManager.GetString("SHOW_DESCR_QUALITY", resourceCulture);
            }
        }
        
        internal static string SHOW_DESCR_USER {
            get {
                return ResourceManager.GetString("SHOW_DESCR_USER", resourceCulture);
            }
        }
        
        internal static string SHOW_PID {
            get {
                return ResourceManager.GetString("SHOW_PID", resourceCulture);
            }
        }
        
        internal static string SHOW_QUALITY {
            get {
                return ResourceManager.GetString("SHOW_QUALITY", resourceCulture);
            }
        }
        
        internal static string SHOW_USER {
            get {
                return ResourceManager.GetString("SHOW_USER", resourceCulture);
            }
        }
        
        internal static string show_val {
            get {
                return ResourceManager.GetString("show_val", resourceCulture);
            }
        }
        
        internal static string SHOW_Y_AXIS {
            get {
                return ResourceManager.GetString("SHOW_Y_AXIS", resourceCulture);
            }
        }
        
        internal static string SHOW_Y_AXIS_DESCR_TXTCOL {
            get {
                return ResourceManager.GetString("SHOW_Y_AXIS_DESCR_TXTCOL", resourceCulture);
            }
        }
        
        internal static string SHOWIT {
            get {
                return ResourceManager.GetString("SHOWIT", resourceCulture);
            }
        }
        
        internal static string SHOWIT_INFO {
            get {
                return ResourceManager.GetString("SHOWIT_INFO", resourceCulture);
            }
        }
        
        internal static string ShowItemPropertiesMI {
            get {
                return ResourceManager.GetString("ShowItemPropertiesMI", resourceCulture);
            }
        }
        
        internal static string ShowPropMI {
            get {
                return ResourceManager.GetString("ShowPropMI", resourceCulture);
            }
        }
        
        internal static string SIGNALDATEN {
            get {
                return ResourceManager.GetString("SIGNALDATEN", resourceCulture);
            }
        }
        
        internal static string simAutoPathRB {
            get {
                return ResourceManager.GetString("simAutoPathRB", resourceCulture);
            }
        }
        
        internal static string simCommMI {
            get {
                return ResourceManager.GetString("simCommMI", resourceCulture);
            }
        }
        
        internal static string simManuelPathRB {
            get {
                return ResourceManager.GetString("simManuelPathRB", resourceCulture);
            }
        }
        
        internal static string SPECIAL_FUNC {
            get {
                return ResourceManager.GetString("SPECIAL_FUNC", resourceCulture);
            }
        }
        
        internal static string speichernToolStripButton {
            get {
                return ResourceManager.GetString("speichernToolStripButton", resourceCulture);
            }
        }
        
        internal static string SQL2005_FILES {
            get {
                return ResourceManager.GetString("SQL2005_FILES", resourceCulture);
            }
        }
        
        internal static string SQUARE_ACTION {
            get {
                return ResourceManager.GetString("SQUARE_ACTION", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_ACTION {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_ACTION", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_BORDERED {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_BORDERED", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_BRDCOL {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_BRDCOL", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_DISPLAYTIME {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_DISPLAYTIME", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_FILLCOL {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_FILLCOL", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_FILLED {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_FILLED", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_FOOTER {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_FOOTER", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_HEADER {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_HEADER", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_HEADEROUT {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_HEADEROUT", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_HEIGHT {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_HEIGHT", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_ITEM {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_ITEM", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_ITEMS {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_ITEMS", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_ITEMS1 {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_ITEMS1", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_ITEMS12 {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_ITEMS12", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_LEFTSCALETEXT {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_LEFTSCALETEXT", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_RIGHTSCALETEXT {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_RIGHTSCALETEXT", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_TABLECOLS {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_TABLECOLS", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_TEXT {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_TEXT", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_TXTCOL {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_TXTCOL", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_WIDTH {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_WIDTH", resourceCulture);
            }
        }
        
        internal static string SQUARE_DESCR_WITHHIS {
            get {
                return ResourceManager.GetString("SQUARE_DESCR_WITHHIS", resourceCulture);
            }
        }
        
        internal static string SQUARE_DISPLAYTIME {
            get {
                return ResourceManager.GetString("SQUARE_DISPLAYTIME", resourceCulture);
            }
        }
        
        internal static string SQUARE_FOOTER {
            get {
                return ResourceManager.GetString("SQUARE_FOOTER", resourceCulture);
            }
        }
        
        internal static string SQUARE_HEADER {
            get {
                return ResourceManager.GetString("SQUARE_HEADER", resourceCulture);
            }
        }
        
        internal static string SQUARE_HEADEROUT {
            get {
                return ResourceManager.GetString("SQUARE_HEADEROUT", resourceCulture);
            }
        }
        
        internal static string SQUARE_ITEM {
            get {
                return ResourceManager.GetString("SQUARE_ITEM", resourceCulture);
            }
        }
        
        internal static string SQUARE_ITEMS {
            get {
                return ResourceManager.GetString("SQUARE_ITEMS", resourceCulture);
            }
        }
        
        internal static string SQUARE_ITEMS1 {
            get {
                return ResourceManager.GetString("SQUARE_ITEMS1", resourceCulture);
            }
        }
        
        internal static string SQUARE_ITEMS2 {
            get {
                return ResourceManager.GetString("SQUARE_ITEMS2", resourceCulture);
            }
        }
        
        internal static string SQUARE_LEFTSCALETEXT {
            get {
                return ResourceManager.GetString("SQUARE_LEFTSCALETEXT", resourceCulture);
            }
        }
        
        internal static string SQUARE_OPTIONS {
            get {
                return ResourceManager.GetString("SQUARE_OPTIONS", resourceCulture);
            }
        }
        
        internal static string SQUARE_OTHERS {
            get {
                return ResourceManager.GetString("SQUARE_OTHERS", resourceCulture);
            }
        }
        
        internal static string SQUARE_RIGHTSCALETEXT {
            get {
                return ResourceManager.GetString("SQUARE_RIGHTSCALETEXT", resourceCulture);
            }
        }
        
        internal static string SQUARE_TABLECOLS {
            get {
                return ResourceManager.GetString("SQUARE_TABLECOLS", resourceCulture);
            }
        }
        
        internal static string SQUARE_WITHHIS {
            get {
                return ResourceManager.GetString("SQUARE_WITHHIS", resourceCulture);
            }
        }
        
        internal static string STANDARDCOLORPROP {
            get {
                return ResourceManager.GetString("STANDARDCOLORPROP", resourceCulture);
            }
        }
        
        internal static string STANDARDCOLORPROPDESCR {
            get {
                return ResourceManager.GetString("STANDARDCOLORPROPDESCR", resourceCulture);
            }
        }
        
        internal static string STARTTIME {
            get {
                return ResourceManager.GetString("STARTTIME", resourceCulture);
            }
        }
        
        internal static string STATUSINFO {
            get {
                return ResourceManager.GetString("STATUSINFO", resourceCulture);
            }
        }
        
        internal static string STOPBITS {
            get {
                return ResourceManager.GetString("STOPBITS", resourceCulture);
            }
        }
        
        internal static string STOPBITS_INFO {
            get {
                return ResourceManager.GetString("STOPBITS_INFO", resourceCulture);
            }
        }
        
        internal static string SUPPLIER {
            get {
                return ResourceManager.GetString("SUPPLIER", resourceCulture);
            }
        }
        
        internal static string SUPPLIER_INFO {
            get {
                return ResourceManager.GetString("SUPPLIER_INFO", resourceCulture);
            }
        }
        
        internal static string SW_ALARM {
            get {
                return ResourceManager.GetString("SW_ALARM", resourceCulture);
            }
        }
        
        internal static string SW_ALARM_INFO {
            get {
                return ResourceManager.GetString("SW_ALARM_INFO", resourceCulture);
            }
        }
        
        internal static string SYMBOLCOLORPROP {
            get {
                return ResourceManager.GetString("SYMBOLCOLORPROP", resourceCulture);
            }
        }
        
        internal static string SYMBOLCOLORPROPDESCR {
            get {
                return ResourceManager.GetString("SYMBOLCOLORPROPDESCR", resourceCulture);
            }
        }
        
        internal static string SYMBOLOUTLINEPROP {
            get {
                return ResourceManager.GetString("SYMBOLOUTLINEPROP", resourceCulture);
            }
        }
        
        internal static string SYMBOLOUTLINEPROPDESCR {
            get {
                return ResourceManager.GetString("SYMBOLOUTLINEPROPDESCR", resourceCulture);
            }
        }
        
        internal static string SYMBOLSHAPEPROP {
            get {
                return ResourceManager.GetString("SYMBOLSHAPEPROP", resourceCulture);
            }
        }
        
        internal static string SYMBOLSHAPEPROPDESCR {
            get {
                return ResourceManager.GetString("SYMBOLSHAPEPROPDESCR", resourceCulture);
            }
        }
        
        internal static string SYMBOLSIZEPROP {
            get {
                return ResourceManager.GetString("SYMBOLSIZEPROP", resourceCulture);
            }
        }
        
        internal static string SYMBOLSIZEPROPDESCR {
            get {
                return ResourceManager.GetString("SYMBOLSIZEPROPDESCR", resourceCulture);
            }
        }
        
        internal static string SYMFILE {
            get {
                return ResourceManager.GetString("SYMFILE", resourceCulture);
            }
        }
        
        internal static string SyncTablediaMI {
            get {
                return ResourceManager.GetString("SyncTablediaMI", resourceCulture);
            }
        }
        
        internal static string TABLE_COLUMNS {
            get {
                return ResourceManager.GetString("TABLE_COLUMNS", resourceCulture);
            }
        }
        
        internal static string TABLE_DESCR_COLUMNS {
            get {
                return ResourceManager.GetString("TABLE_DESCR_COLUMNS", resourceCulture);
            }
        }
        
        internal static string TABLE_NULL {
            get {
                return ResourceManager.GetString("TABLE_NULL", resourceCulture);
            }
        }
        
        internal static string TABLEDIA_FRM {
            get {
                return ResourceManager.GetString("TABLEDIA_FRM", resourceCulture);
            }
        }
        
        internal static string TablesMI {
            get {
                return ResourceManager.GetString("TablesMI", resourceCulture);
            }
        }
        
        internal static string TESTMODE {
            get {
                return ResourceManager.GetString("TESTMODE", resourceCulture);
            }
        }
        
        internal static string TEXT_HI_INFO {
            get {
                return ResourceManager.GetString("TEXT_HI_INFO", resourceCulture);
            }
        }
        
        internal static string TEXT_HIHI_INFO {
            get {
                return ResourceManager.GetString("TEXT_HIHI_INFO", resourceCulture);
            }
        }
        
        internal static string TEXT_LO_INFO {
            get {
                return ResourceManager.GetString("TEXT_LO_INFO", resourceCulture);
            }
        }
        
        internal static string TEXT_LOLO_INFO {
            get {
                return ResourceManager.GetString("TEXT_LOLO_INFO", resourceCulture);
            }
        }
        
        internal static string TIMEBASE {
            get {
                return ResourceManager.GetString("TIMEBASE", resourceCulture);
            }
        }
        
        internal static string TIMEBASE_INFO {
            get {
                return ResourceManager.GetString("TIMEBASE_INFO", resourceCulture);
            }
        }
        
        internal static string TIMECOL {
            get {
                return ResourceManager.GetString("TIMECOL", resourceCulture);
            }
        }
        
        internal static string TIMECOL_INFO {
            get {
                return ResourceManager.GetString("TIMECOL_INFO", resourceCulture);
            }
        }
        
        internal static string TIMEOUT {
            get {
                return ResourceManager.GetString("TIMEOUT", resourceCulture);
            }
        }
        
        internal static string TIMEOUT_INFO {
            get {
                return ResourceManager.GetString("TIMEOUT_INFO", resourceCulture);
            }
        }
        
        internal static string TIMES_D {
            get {
                return ResourceManager.GetString("TIMES_D", resourceCulture);
            }
        }
        
        internal static string TIMES_FUNC {
            get {
                return ResourceManager.GetString("TIMES_FUNC", resourceCulture);
            }
        }
        
        internal static string TIMES_H {
            get {
                return ResourceManager.GetString("TIMES_H", resourceCulture);
            }
        }
        
        internal static string TIMES_M {
            get {
                return ResourceManager.GetString("TIMES_M", resourceCulture);
            }
        }
        
        internal static string TIMES_MIN {
            get {
                return ResourceManager.GetString("TIMES_MIN", resourceCulture);
            }
        }
        
        internal static string TIMES_MS {
            get {
                return ResourceManager.GetString("TIMES_MS", resourceCulture);
            }
        }
        
        internal static string TIMES_S {
            get {
                return ResourceManager.GetString("TIMES_S", resourceCulture);
            }
        }
        
        internal static string TIMES_TICKS {
            get {
                return ResourceManager.GetString("TIMES_TICKS", resourceCulture);
            }
        }
        
        internal static string TIMES_TOTAL_MS {
            get {
                return ResourceManager.GetString("TIMES_TOTAL_MS", resourceCulture);
            }
        }
        
        internal static string TIMES_TOTAL_S {
            get {
                return ResourceManager.GetString("TIMES_TOTAL_S", resourceCulture);
            }
        }
        
        internal static string TIMES_Y {
            get {
                return ResourceManager.GetString("TIMES_Y", resourceCulture);
            }
        }
        
        internal static string TITLE {
            get {
                return ResourceManager.GetString("TITLE", resourceCulture);
            }
        }
        
        internal static string title_def {
            get {
                return ResourceManager.GetString("title_def", resourceCulture);
            }
        }
        
        internal static string TOGGLE_FUNC {
            get {
                return ResourceManager.GetString("TOGGLE_FUNC", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_ARITHM {
            get {
                return ResourceManager.GetString("TOOLBOX_ARITHM", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_ARITHMTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_ARITHMTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_BACKCOLOR {
            get {
                return ResourceManager.GetString("TOOLBOX_BACKCOLOR", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_BARDIA {
            get {
                return ResourceManager.GetString("TOOLBOX_BARDIA", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_Button {
            get {
                return ResourceManager.GetString("TOOLBOX_Button", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_CIRCLE {
            get {
                return ResourceManager.GetString("TOOLBOX_CIRCLE", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_COMTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_COMTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_EUROTHERM {
            get {
                return ResourceManager.GetString("TOOLBOX_EUROTHERM", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_EUROTHERMTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_EUROTHERMTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_IMAGE {
            get {
                return ResourceManager.GetString("TOOLBOX_IMAGE", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_INPUT {
            get {
                return ResourceManager.GetString("TOOLBOX_INPUT", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_ISO1745 {
            get {
                return ResourceManager.GetString("TOOLBOX_ISO1745", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_ISO1745ETH {
            get {
                return ResourceManager.GetString("TOOLBOX_ISO1745ETH", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_ISO1745PB {
            get {
                return ResourceManager.GetString("TOOLBOX_ISO1745PB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_ISO1745PBX {
            get {
                return ResourceManager.GetString("TOOLBOX_ISO1745PBX", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_ISO1745TAB {
            get {
                return ResourceManager.GetString("TOOLBOX_ISO1745TAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_LABEL {
            get {
                return ResourceManager.GetString("TOOLBOX_LABEL", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_LINE {
            get {
                return ResourceManager.GetString("TOOLBOX_LINE", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_LINEDIA {
            get {
                return ResourceManager.GetString("TOOLBOX_LINEDIA", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_LINEDIAHIS {
            get {
                return ResourceManager.GetString("TOOLBOX_LINEDIAHIS", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_LINEDIAMSI {
            get {
                return ResourceManager.GetString("TOOLBOX_LINEDIAMSI", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_LINEDIAMSIHIS {
            get {
                return ResourceManager.GetString("TOOLBOX_LINEDIAMSIHIS", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MAINTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_MAINTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MODBUS {
            get {
                return ResourceManager.GetString("TOOLBOX_MODBUS", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MODBUSETH {
            get {
                return ResourceManager.GetString("TOOLBOX_MODBUSETH", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MODBUSPBK {
            get {
                return ResourceManager.GetString("TOOLBOX_MODBUSPBK", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MODBUSTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_MODBUSTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MODBUSTCP {
            get {
                return ResourceManager.GetString("TOOLBOX_MODBUSTCP", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MODBUSTCPGATEWAY {
            get {
                return ResourceManager.GetString("TOOLBOX_MODBUSTCPGATEWAY", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MODBUSTCPTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_MODBUSTCPTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_MSITAB {
            get {
                return ResourceManager.GetString("TOOLBOX_MSITAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_OPCSERVER {
            get {
                return ResourceManager.GetString("TOOLBOX_OPCSERVER", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_OPCTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_OPCTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_OTHERARITHM {
            get {
                return ResourceManager.GetString("TOOLBOX_OTHERARITHM", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_OTHERMODBUS {
            get {
                return ResourceManager.GetString("TOOLBOX_OTHERMODBUS", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_OTHERMODBUSTCP {
            get {
                return ResourceManager.GetString("TOOLBOX_OTHERMODBUSTCP", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_OTHEROPC {
            get {
                return ResourceManager.GetString("TOOLBOX_OTHEROPC", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_OTHERPROFIBUS {
            get {
                return ResourceManager.GetString("TOOLBOX_OTHERPROFIBUS", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_POINTER {
            get {
                return ResourceManager.GetString("TOOLBOX_POINTER", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_PROFIBUS {
            get {
                return ResourceManager.GetString("TOOLBOX_PROFIBUS", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_PROFIBUSTAB {
            get {
                return ResourceManager.GetString("TOOLBOX_PROFIBUSTAB", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_PROFIBUSX {
            get {
                return ResourceManager.GetString("TOOLBOX_PROFIBUSX", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_PROGRAMMER {
            get {
                return ResourceManager.GetString("TOOLBOX_PROGRAMMER", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_SQUARE {
            get {
                return ResourceManager.GetString("TOOLBOX_SQUARE", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_TABLEDIA {
            get {
                return ResourceManager.GetString("TOOLBOX_TABLEDIA", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_TABLEDIA1 {
            get {
                return ResourceManager.GetString("TOOLBOX_TABLEDIA1", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_TABLEDIAALR {
            get {
                return ResourceManager.GetString("TOOLBOX_TABLEDIAALR", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_TABLEDIAHIS {
            get {
                return ResourceManager.GetString("TOOLBOX_TABLEDIAHIS", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_TEXTOUT {
            get {
                return ResourceManager.GetString("TOOLBOX_TEXTOUT", resourceCulture);
            }
        }
        
        internal static string TOOLBOX_TRIANGLE {
            get {
                return ResourceManager.GetString("TOOLBOX_TRIANGLE", resourceCulture);
            }
        }
        
        internal static string ToolboxMI {
            get {
                return ResourceManager.GetString("ToolboxMI", resourceCulture);
            }
        }
        
        internal static string ToolsMI {
            get {
                return ResourceManager.GetString("ToolsMI", resourceCulture);
            }
        }
        
        internal static string toolStripButtonDev {
            get {
                return ResourceManager.GetString("toolStripButtonDev", resourceCulture);
            }
        }
        
        internal static string toolStripButtonNewRezept {
            get {
                return ResourceManager.GetString("toolStripButtonNewRezept", resourceCulture);
            }
        }
        
        internal static string toolStripButtonSim {
            get {
                return ResourceManager.GetString("toolStripButtonSim", resourceCulture);
            }
        }
        
        internal static string toolStripLabel1 {
            get {
                return ResourceManager.GetString("toolStripLabel1", resourceCulture);
            }
        }
        
        internal static string toolStripLabel2 {
            get {
                return ResourceManager.GetString("toolStripLabel2", resourceCulture);
            }
        }
        
        internal static string toolStripLabel3 {
            get {
                return ResourceManager.GetString("toolStripLabel3", resourceCulture);
            }
        }
        
        internal static string TOPALIGN {
            get {
                return ResourceManager.GetString("TOPALIGN", resourceCulture);
            }
        }
        
        internal static string TOPROJECT {
            get {
                return ResourceManager.GetString("TOPROJECT", resourceCulture);
            }
        }
        
        internal static string TRACK {
            get {
                return ResourceManager.GetString("TRACK", resourceCulture);
            }
        }
        
        internal static string TRACK1 {
            get {
                return ResourceManager.GetString("TRACK1", resourceCulture);
            }
        }
        
        internal static string TRACK10 {
            get {
                return ResourceManager.GetString("TRACK10", resourceCulture);
            }
        }
        
        internal static string TRACK11 {
            get {
                return ResourceManager.GetString("TRACK11", resourceCulture);
            }
        }
        
        internal static string TRACK12 {
            get {
                return ResourceManager.GetString("TRACK12", resourceCulture);
            }
        }
        
        internal static string TRACK13 {
            get {
                return ResourceManager.GetString("TRACK13", resourceCulture);
            }
        }
        
        internal static string TRACK14 {
            get {
                return ResourceManager.GetString("TRACK14", resourceCulture);
            }
        }
        
        internal static string TRACK15 {
            get {
                return ResourceManager.GetString("TRACK15", resourceCulture);
            }
        }
        
        internal static string TRACK16 {
            get {
                return ResourceManager.GetString("TRACK16", resourceCulture);
            }
        }
        
        internal static string Track1AxisMI {
            get {
                return ResourceManager.GetString("Track1AxisMI", resourceCulture);
            }
        }
        
        internal static string TRACK2 {
            get {
                return ResourceManager.GetString("TRACK2", resourceCulture);
            }
        }
        
        internal static string Track2AxisMI {
            get {
                return ResourceManager.GetString("Track2AxisMI", resourceCulture);
            }
        }
        
        internal static string TRACK3 {
            get {
                return ResourceManager.GetString("TRACK3", resourceCulture);
            }
        }
        
        internal static string Track3AxisMI {
            get {
                return ResourceManager.GetString("Track3AxisMI", resourceCulture);
            }
        }
        
        internal static string TRACK4 {
            get {
                return ResourceManager.GetString("TRACK4", resourceCulture);
            }
        }
        
        internal static string Track4AxisMI {
            get {
                return ResourceManager.GetString("Track4AxisMI", resourceCulture);
            }
        }
        
        internal static string TRACK5 {
            get {
                return ResourceManager.GetString("TRACK5", resourceCulture);
            }
        }
        
        internal static string TRACK6 {
            get {
                return ResourceManager.GetString("TRACK6", resourceCulture);
            }
        }
        
        internal static string TRACK7 {
            get {
                return ResourceManager.GetString("TRACK7", resourceCulture);
            }
        }
        
        internal static string TRACK8 {
            get {
                return ResourceManager.GetString("TRACK8", resourceCulture);
            }
        }
        
        internal static string TRACK9 {
            get {
                return ResourceManager.GetString("TRACK9", resourceCulture);
            }
        }
        
        internal static string trashToolStripButton {
            get {
                return ResourceManager.GetString("trashToolStripButton", resourceCulture);
            }
        }
        
        internal static string TRIGONOM_FUNC {
            get {
                return ResourceManager.GetString("TRIGONOM_FUNC", resourceCulture);
            }
        }
        
        internal static string TSBtn_DelHisGrp {
            get {
                return ResourceManager.GetString("TSBtn_DelHisGrp", resourceCulture);
            }
        }
        
        internal static string TSBtn_NewHisGrp {
            get {
                return ResourceManager.GetString("TSBtn_NewHisGrp", resourceCulture);
            }
        }
        
        internal static string TSBtn_SaveHisGrp {
            get {
                return ResourceManager.GetString("TSBtn_SaveHisGrp", resourceCulture);
            }
        }
        
        internal static string TSBtn_UseHisGrp {
            get {
                return ResourceManager.GetString("TSBtn_UseHisGrp", resourceCulture);
            }
        }
        
        internal static string TVNODE_COMMUNICATION {
            get {
                return ResourceManager.GetString("TVNODE_COMMUNICATION", resourceCulture);
            }
        }
    }
}
