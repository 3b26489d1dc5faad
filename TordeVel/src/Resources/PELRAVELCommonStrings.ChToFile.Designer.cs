namespace TordeVel.Resources {
    using System;
    
    
    internal partial class PELRAVELCommonStrings {
        
        /// <summary>
        ///   Looks up a localized string similar to Change Device Address.
        /// </summary>
        internal static string ChangeDevAddrMI {
            get {
                return ResourceManager.GetString("ChangeDevAddrMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chart Options.
        /// </summary>
        internal static string CHART_PROPERTIES {
            get {
                return ResourceManager.GetString("CHART_PROPERTIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Border color.
        /// </summary>
        internal static string CHARTBORDERPROP {
            get {
                return ResourceManager.GetString("CHARTBORDERPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bordercolor of Chart.
        /// </summary>
        internal static string CHARTBORDERPROPDESCR {
            get {
                return ResourceManager.GetString("CHARTBORDERPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background color.
        /// </summary>
        internal static string CHARTCOLORPROP {
            get {
                return ResourceManager.GetString("CHARTCOLORPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BackGround color of Chart.
        /// </summary>
        internal static string CHARTCOLORPROPDESCR {
            get {
                return ResourceManager.GetString("CHARTCOLORPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overall font.
        /// </summary>
        internal static string CHARTFONTPROP {
            get {
                return ResourceManager.GetString("CHARTFONTPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overall font of Chart.
        /// </summary>
        internal static string CHARTFONTPROPDESCR {
            get {
                return ResourceManager.GetString("CHARTFONTPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        internal static string CHARTFOOTERPOS {
            get {
                return ResourceManager.GetString("CHARTFOOTERPOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position of Chart Footer.
        /// </summary>
        internal static string CHARTFOOTERPOSDESCR {
            get {
                return ResourceManager.GetString("CHARTFOOTERPOSDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Footer style.
        /// </summary>
        internal static string CHARTFOOTERPROP {
            get {
                return ResourceManager.GetString("CHARTFOOTERPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style of Chart Footer.
        /// </summary>
        internal static string CHARTFOOTERPROPDESCR {
            get {
                return ResourceManager.GetString("CHARTFOOTERPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        internal static string CHARTFOOTERTEXTDESCR {
            get {
                return ResourceManager.GetString("CHARTFOOTERTEXTDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text enlargement in %.
        /// </summary>
        internal static string CHARTFOOTERZEXT {
            get {
                return ResourceManager.GetString("CHARTFOOTERZEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        internal static string CHARTHEADERPOS {
            get {
                return ResourceManager.GetString("CHARTHEADERPOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position of Chart Header.
        /// </summary>
        internal static string CHARTHEADERPOSDESCR {
            get {
                return ResourceManager.GetString("CHARTHEADERPOSDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Header style.
        /// </summary>
        internal static string CHARTHEADERPROP {
            get {
                return ResourceManager.GetString("CHARTHEADERPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style of Chart Header.
        /// </summary>
        internal static string CHARTHEADERPROPDESCR {
            get {
                return ResourceManager.GetString("CHARTHEADERPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        internal static string CHARTHEADERTEXT {
            get {
                return ResourceManager.GetString("CHARTHEADERTEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text of Chart Header.
        /// </summary>
        internal static string CHARTHEADERTEXTDESCR {
            get {
                return ResourceManager.GetString("CHARTHEADERTEXTDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Legend position.
        /// </summary>
        internal static string CHARTLEGENDPOS {
            get {
                return ResourceManager.GetString("CHARTLEGENDPOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position of Chart legend.
        /// </summary>
        internal static string CHARTLEGENDPOSDESCR {
            get {
                return ResourceManager.GetString("CHARTLEGENDPOSDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Legend.
        /// </summary>
        internal static string CHARTLEGENDPROP {
            get {
                return ResourceManager.GetString("CHARTLEGENDPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position of Chart Legend.
        /// </summary>
        internal static string CHARTLEGENDPROPDESCR {
            get {
                return ResourceManager.GetString("CHARTLEGENDPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background color of plot.
        /// </summary>
        internal static string CHARTPLOTBACKCOLOR {
            get {
                return ResourceManager.GetString("CHARTPLOTBACKCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backgroundcolor of plot.
        /// </summary>
        internal static string CHARTPLOTBACKCOLORDESCR {
            get {
                return ResourceManager.GetString("CHARTPLOTBACKCOLORDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bordered.
        /// </summary>
        internal static string CIRCLE_DESCR_BORDERED {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_BORDERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Border color.
        /// </summary>
        internal static string CIRCLE_DESCR_BRDCOL {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_BRDCOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fill color.
        /// </summary>
        internal static string CIRCLE_DESCR_FILLCOL {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_FILLCOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filled.
        /// </summary>
        internal static string CIRCLE_DESCR_FILLED {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_FILLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heigth.
        /// </summary>
        internal static string CIRCLE_DESCR_HEIGHT {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_HEIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        internal static string CIRCLE_DESCR_TEXT {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text color.
        /// </summary>
        internal static string CIRCLE_DESCR_TXTCOL {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_TXTCOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width.
        /// </summary>
        internal static string CIRCLE_DESCR_WIDTH {
            get {
                return ResourceManager.GetString("CIRCLE_DESCR_WIDTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ellipse.
        /// </summary>
        internal static string CIRCLE_OTHERS {
            get {
                return ResourceManager.GetString("CIRCLE_OTHERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client Data....
        /// </summary>
        internal static string ClientDataMI {
            get {
                return ResourceManager.GetString("ClientDataMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code.
        /// </summary>
        internal static string CODE {
            get {
                return ResourceManager.GetString("CODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code of the device.
        /// </summary>
        internal static string CODE_INFO {
            get {
                return ResourceManager.GetString("CODE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string COLUMN_ORIENTATED {
            get {
                return ResourceManager.GetString("COLUMN_ORIENTATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TCP/IP.
        /// </summary>
        internal static string COM_ETH {
            get {
                return ResourceManager.GetString("COM_ETH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ISO 1745.
        /// </summary>
        internal static string COM_ISO1745 {
            get {
                return ResourceManager.GetString("COM_ISO1745", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MODBUS.
        /// </summary>
        internal static string COM_MODBUS {
            get {
                return ResourceManager.GetString("COM_MODBUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profibus 1.
        /// </summary>
        internal static string COM_PB1 {
            get {
                return ResourceManager.GetString("COM_PB1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profibus 2.
        /// </summary>
        internal static string COM_PB2 {
            get {
                return ResourceManager.GetString("COM_PB2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profibus 3.
        /// </summary>
        internal static string COM_PB3 {
            get {
                return ResourceManager.GetString("COM_PB3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profibus 4.
        /// </summary>
        internal static string COM_PB4 {
            get {
                return ResourceManager.GetString("COM_PB4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Used protocol.
        /// </summary>
        internal static string COM_PROT {
            get {
                return ResourceManager.GetString("COM_PROT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication prototype.
        /// </summary>
        internal static string COM_PROT_INFO {
            get {
                return ResourceManager.GetString("COM_PROT_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interface.
        /// </summary>
        internal static string COMINTERF {
            get {
                return ResourceManager.GetString("COMINTERF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interfaces of the device.
        /// </summary>
        internal static string COMINTERF_INFO {
            get {
                return ResourceManager.GetString("COMINTERF_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comment.
        /// </summary>
        internal static string COMMENT {
            get {
                return ResourceManager.GetString("COMMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication Status.
        /// </summary>
        internal static string COMMSTATUS {
            get {
                return ResourceManager.GetString("COMMSTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication Status Animation.
        /// </summary>
        internal static string COMMSTATUS_FRM {
            get {
                return ResourceManager.GetString("COMMSTATUS_FRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Communication Status....
        /// </summary>
        internal static string CommStatusMI {
            get {
                return ResourceManager.GetString("CommStatusMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COMP. OP.
        /// </summary>
        internal static string COMP_OP {
            get {
                return ResourceManager.GetString("COMP_OP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Com Port.
        /// </summary>
        internal static string COMPORT {
            get {
                return ResourceManager.GetString("COMPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COM Port.
        /// </summary>
        internal static string COMPORT_INFO {
            get {
                return ResourceManager.GetString("COMPORT_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Config read is running, please wait ...
        /// </summary>
        internal static string CONFIGSTARTED {
            get {
                return ResourceManager.GetString("CONFIGSTARTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant value.
        /// </summary>
        internal static string constant {
            get {
                return ResourceManager.GetString("constant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copied to clipborad.
        /// </summary>
        internal static string copied_to_clip {
            get {
                return ResourceManager.GetString("copied_to_clip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        internal static string copy {
            get {
                return ResourceManager.GetString("copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Device....
        /// </summary>
        internal static string CopyDevMI {
            get {
                return ResourceManager.GetString("CopyDevMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Item.
        /// </summary>
        internal static string copyItemMI {
            get {
                return ResourceManager.GetString("copyItemMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Receipe Programmer.
        /// </summary>
        internal static string CopyProgrammerMI {
            get {
                return ResourceManager.GetString("CopyProgrammerMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Status.
        /// </summary>
        internal static string COPYRESULT {
            get {
                return ResourceManager.GetString("COPYRESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Segment.
        /// </summary>
        internal static string copySegmMI {
            get {
                return ResourceManager.GetString("copySegmMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy to Real-Time-Tabelle.
        /// </summary>
        internal static string CopyTLB {
            get {
                return ResourceManager.GetString("CopyTLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR! Could not create database.
        /// </summary>
        internal static string CREATEDB_EXCEPTION {
            get {
                return ResourceManager.GetString("CREATEDB_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CSV Files (*.csv)|*.csv.
        /// </summary>
        internal static string CSV_FILES {
            get {
                return ResourceManager.GetString("CSV_FILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export to CSV....
        /// </summary>
        internal static string CSVExportMI {
            get {
                return ResourceManager.GetString("CSVExportMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Format.
        /// </summary>
        internal static string CSVFORMAT {
            get {
                return ResourceManager.GetString("CSVFORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Options.
        /// </summary>
        internal static string CSVOPTION {
            get {
                return ResourceManager.GetString("CSVOPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Separator.
        /// </summary>
        internal static string CSVSEP {
            get {
                return ResourceManager.GetString("CSVSEP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time.
        /// </summary>
        internal static string CURRENTTIME {
            get {
                return ResourceManager.GetString("CURRENTTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Access.
        /// </summary>
        internal static string DATAACCESS {
            get {
                return ResourceManager.GetString("DATAACCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data bits.
        /// </summary>
        internal static string DATABITS {
            get {
                return ResourceManager.GetString("DATABITS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data bits of serial interface.
        /// </summary>
        internal static string DATABITS_INFO {
            get {
                return ResourceManager.GetString("DATABITS_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Export....
        /// </summary>
        internal static string DataExportMI {
            get {
                return ResourceManager.GetString("DataExportMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Data From File....
        /// </summary>
        internal static string DataImportMI {
            get {
                return ResourceManager.GetString("DataImportMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data type.
        /// </summary>
        internal static string DATENTYP {
            get {
                return ResourceManager.GetString("DATENTYP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data type of the parameter.
        /// </summary>
        internal static string DATENTYP_INFO {
            get {
                return ResourceManager.GetString("DATENTYP_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date/Time.
        /// </summary>
        internal static string DATTIM {
            get {
                return ResourceManager.GetString("DATTIM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Diagram....
        /// </summary>
        internal static string DayHisLineMI {
            get {
                return ResourceManager.GetString("DayHisLineMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table+Diagram.
        /// </summary>
        internal static string DayRepBothMI {
            get {
                return ResourceManager.GetString("DayRepBothMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diagram.
        /// </summary>
        internal static string DayRepGraphicMI {
            get {
                return ResourceManager.GetString("DayRepGraphicMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Real-Time....
        /// </summary>
        internal static string DayRepMI {
            get {
                return ResourceManager.GetString("DayRepMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table.
        /// </summary>
        internal static string DayRepTableMI {
            get {
                return ResourceManager.GetString("DayRepTableMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activiation code is invalid. There are no Process Control Tools be available.
        /// </summary>
        internal static string dbgInfo_invalidActCode {
            get {
                return ResourceManager.GetString("dbgInfo_invalidActCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License is invalid. There are no Process Control Tools be available.
        /// </summary>
        internal static string dbgInfo_invalidLicense {
            get {
                return ResourceManager.GetString("dbgInfo_invalidLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while checking license! Erro code: .
        /// </summary>
        internal static string dbgInfo_licenseError {
            get {
                return ResourceManager.GetString("dbgInfo_licenseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License is expired. There are no Process Control Tools be available.
        /// </summary>
        internal static string dbgInfo_licenseExpired {
            get {
                return ResourceManager.GetString("dbgInfo_licenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License information.
        /// </summary>
        internal static string dbgInfo_licenseInfo {
            get {
                return ResourceManager.GetString("dbgInfo_licenseInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License is OK. Process Control Tools are be available.
        /// </summary>
        internal static string dbgInfo_licenseOK {
            get {
                return ResourceManager.GetString("dbgInfo_licenseOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License not found! To get a license, please contact your supplier with the below mentioned CodeMeter Box WIB Code.
        ///
        ///.
        /// </summary>
        internal static string dbgInfo_noLicense {
            get {
                return ResourceManager.GetString("dbgInfo_noLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product is not activated! To activate the product, please contact your supplier with the below mentioned CodeMeter Box WIB Code.
        ///
        ///.
        /// </summary>
        internal static string dbgInfo_notActivated {
            get {
                return ResourceManager.GetString("dbgInfo_notActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Processes suspended! Term name not existing.
        /// </summary>
        internal static string DBGINFO_PIDNOTFOUND {
            get {
                return ResourceManager.GetString("DBGINFO_PIDNOTFOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deadband.
        /// </summary>
        internal static string DEADBAND {
            get {
                return ResourceManager.GetString("DEADBAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deadband.
        /// </summary>
        internal static string DEADBAND_INFO {
            get {
                return ResourceManager.GetString("DEADBAND_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug Info....
        /// </summary>
        internal static string DebugInfoMI {
            get {
                return ResourceManager.GetString("DebugInfoMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimal.
        /// </summary>
        internal static string DECIMALS {
            get {
                return ResourceManager.GetString("DECIMALS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimal.
        /// </summary>
        internal static string DECIMALS_INFO {
            get {
                return ResourceManager.GetString("DECIMALS_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        internal static string DEFAULT_RECEIPENAME {
            get {
                return ResourceManager.GetString("DEFAULT_RECEIPENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default value.
        /// </summary>
        internal static string DEFAULTITEM {
            get {
                return ResourceManager.GetString("DEFAULTITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Degrees.
        /// </summary>
        internal static string DEGTORAD {
            get {
                return ResourceManager.GetString("DEGTORAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Device....
        /// </summary>
        internal static string DelDeviceMI {
            get {
                return ResourceManager.GetString("DelDeviceMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Interface.
        /// </summary>
        internal static string DeleteIfcMI {
            get {
                return ResourceManager.GetString("DeleteIfcMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Item.
        /// </summary>
        internal static string deleteItemMI {
            get {
                return ResourceManager.GetString("deleteItemMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Programmer.
        /// </summary>
        internal static string DeleteProgMI {
            get {
                return ResourceManager.GetString("DeleteProgMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Receipe Programmer.
        /// </summary>
        internal static string DELETEPROGRAMMERFRM {
            get {
                return ResourceManager.GetString("DELETEPROGRAMMERFRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Status.
        /// </summary>
        internal static string DELETERESULT {
            get {
                return ResourceManager.GetString("DELETERESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Segment.
        /// </summary>
        internal static string deleteSegmMI {
            get {
                return ResourceManager.GetString("deleteSegmMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Real-Time-Table.
        /// </summary>
        internal static string DeleteTLB {
            get {
                return ResourceManager.GetString("DeleteTLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Interface....
        /// </summary>
        internal static string DelIfcMI {
            get {
                return ResourceManager.GetString("DelIfcMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Receipe Programmer....
        /// </summary>
        internal static string DelProgrammerMI {
            get {
                return ResourceManager.GetString("DelProgrammerMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete project.
        /// </summary>
        internal static string delProjectMI {
            get {
                return ResourceManager.GetString("delProjectMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Project.
        /// </summary>
        internal static string DelProjectTLB {
            get {
                return ResourceManager.GetString("DelProjectTLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string DESCR {
            get {
                return ResourceManager.GetString("DESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string DESCR_INFO {
            get {
                return ResourceManager.GetString("DESCR_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address.
        /// </summary>
        internal static string DEV_ADDR {
            get {
                return ResourceManager.GetString("DEV_ADDR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code.
        /// </summary>
        internal static string DEV_CODE {
            get {
                return ResourceManager.GetString("DEV_CODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string DEV_DESCR {
            get {
                return ResourceManager.GetString("DEV_DESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Family.
        /// </summary>
        internal static string DEV_FAMILY {
            get {
                return ResourceManager.GetString("DEV_FAMILY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address.
        /// </summary>
        internal static string DEVADDR {
            get {
                return ResourceManager.GetString("DEVADDR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Communication....
        /// </summary>
        internal static string devCommMI {
            get {
                return ResourceManager.GetString("devCommMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device configuration tree.
        /// </summary>
        internal static string DEVCONF_TREE {
            get {
                return ResourceManager.GetString("DEVCONF_TREE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device.
        /// </summary>
        internal static string DEVICE {
            get {
                return ResourceManager.GetString("DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devices.
        /// </summary>
        internal static string DEVICE_INFO {
            get {
                return ResourceManager.GetString("DEVICE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DEVICE_TYPE {
            get {
                return ResourceManager.GetString("DEVICE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type of the device.
        /// </summary>
        internal static string DEVICE_TYPE_INFO {
            get {
                return ResourceManager.GetString("DEVICE_TYPE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device communication is OK.
        /// </summary>
        internal static string DEVICECOMMOK {
            get {
                return ResourceManager.GetString("DEVICECOMMOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Function mode.
        /// </summary>
        internal static string DEVICEMODE {
            get {
                return ResourceManager.GetString("DEVICEMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No device communication.
        /// </summary>
        internal static string DEVICENOCOMM {
            get {
                return ResourceManager.GetString("DEVICENOCOMM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devices in Project Explorer....
        /// </summary>
        internal static string DeviceViewTLB {
            get {
                return ResourceManager.GetString("DeviceViewTLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string DEVNAME {
            get {
                return ResourceManager.GetString("DEVNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Diffusion Diagram....
        /// </summary>
        internal static string DIFFUSION_DIAGRAM {
            get {
                return ResourceManager.GetString("DIFFUSION_DIAGRAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diffusion accounting started....
        /// </summary>
        internal static string DIFFUSION_STARTED {
            get {
                return ResourceManager.GetString("DIFFUSION_STARTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shutdown.
        /// </summary>
        internal static string DIFFUSION_TERMINATED {
            get {
                return ResourceManager.GetString("DIFFUSION_TERMINATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directory.
        /// </summary>
        internal static string DIRECTORY {
            get {
                return ResourceManager.GetString("DIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directory.
        /// </summary>
        internal static string DIRECTORY_INFO {
            get {
                return ResourceManager.GetString("DIRECTORY_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Info....
        /// </summary>
        internal static string DLG_ABOUT {
            get {
                return ResourceManager.GetString("DLG_ABOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add New Device.
        /// </summary>
        internal static string DLG_ADDNEWDEV {
            get {
                return ResourceManager.GetString("DLG_ADDNEWDEV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Item.
        /// </summary>
        internal static string DLG_ADDNEWITEMS {
            get {
                return ResourceManager.GetString("DLG_ADDNEWITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Receipe Programmer.
        /// </summary>
        internal static string DLG_ADDNEWPROGRAMMER {
            get {
                return ResourceManager.GetString("DLG_ADDNEWPROGRAMMER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Device.
        /// </summary>
        internal static string DLG_COPYDEV {
            get {
                return ResourceManager.GetString("DLG_COPYDEV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Device Address.
        /// </summary>
        internal static string DLG_NEWDEVADDR {
            get {
                return ResourceManager.GetString("DLG_NEWDEVADDR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not show more this dialog.
        /// </summary>
        internal static string DontShowPropMI {
            get {
                return ResourceManager.GetString("DontShowPropMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DownloadButtonImage {
            get {
                object obj = ResourceManager.GetObject("DownloadButtonImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download....
        /// </summary>
        internal static string DownloadMI {
            get {
                return ResourceManager.GetString("DownloadMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download.
        /// </summary>
        internal static string downloadtoolStripButton {
            get {
                return ResourceManager.GetString("downloadtoolStripButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print.
        /// </summary>
        internal static string druckenToolStripButton {
            get {
                return ResourceManager.GetString("druckenToolStripButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table with automatic refresh.
        /// </summary>
        internal static string DTRACK {
            get {
                return ResourceManager.GetString("DTRACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Real-Time Table with automatic refresh.
        /// </summary>
        internal static string DTRACKTITLE_INFO {
            get {
                return ResourceManager.GetString("DTRACKTITLE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acces denined.
        /// </summary>
        internal static string E_ACCESS_DENIED {
            get {
                return ResourceManager.GetString("E_ACCESS_DENIED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bad type.
        /// </summary>
        internal static string E_BADTYPE {
            get {
                return ResourceManager.GetString("E_BADTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed.
        /// </summary>
        internal static string E_FAIL {
            get {
                return ResourceManager.GetString("E_FAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter invalid.
        /// </summary>
        internal static string E_INVALID_FILTER {
            get {
                return ResourceManager.GetString("E_INVALID_FILTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item name invalid.
        /// </summary>
        internal static string E_INVALID_ITEM_NAME {
            get {
                return ResourceManager.GetString("E_INVALID_ITEM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item path invalid.
        /// </summary>
        internal static string E_INVALID_ITEM_PATH {
            get {
                return ResourceManager.GetString("E_INVALID_ITEM_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Id invalid.
        /// </summary>
        internal static string E_INVALID_PID {
            get {
                return ResourceManager.GetString("E_INVALID_PID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value invalid.
        /// </summary>
        internal static string E_INVALIDARG {
            get {
                return ResourceManager.GetString("E_INVALIDARG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuation point invalid.
        /// </summary>
        internal static string E_INVALIDCONTINUATIONPOINT {
            get {
                return ResourceManager.GetString("E_INVALIDCONTINUATIONPOINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Handle invalid.
        /// </summary>
        internal static string E_INVALIDHANDLE {
            get {
                return ResourceManager.GetString("E_INVALIDHANDLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network error.
        /// </summary>
        internal static string E_NETWORK_ERROR {
            get {
                return ResourceManager.GetString("E_NETWORK_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffering not supported.
        /// </summary>
        internal static string E_NO_ITEM_BUFFERING {
            get {
                return ResourceManager.GetString("E_NO_ITEM_BUFFERING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deadband not supported.
        /// </summary>
        internal static string E_NO_ITEM_DEADBAND {
            get {
                return ResourceManager.GetString("E_NO_ITEM_DEADBAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampling not supported.
        /// </summary>
        internal static string E_NO_ITEM_SAMPLING {
            get {
                return ResourceManager.GetString("E_NO_ITEM_SAMPLING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No write access.
        /// </summary>
        internal static string E_NO_WRITEQT {
            get {
                return ResourceManager.GetString("E_NO_WRITEQT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not supported.
        /// </summary>
        internal static string E_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("E_NOTSUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not enough memory.
        /// </summary>
        internal static string E_OUTOFMEMORY {
            get {
                return ResourceManager.GetString("E_OUTOFMEMORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value out of range.
        /// </summary>
        internal static string E_RANGE {
            get {
                return ResourceManager.GetString("E_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read only item.
        /// </summary>
        internal static string E_READONLY {
            get {
                return ResourceManager.GetString("E_READONLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout.
        /// </summary>
        internal static string E_TIMEDOUT {
            get {
                return ResourceManager.GetString("E_TIMEDOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unkown item name.
        /// </summary>
        internal static string E_UNKNOWN_ITEM_NAME {
            get {
                return ResourceManager.GetString("E_UNKNOWN_ITEM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unkown item path.
        /// </summary>
        internal static string E_UNKNOWN_ITEM_PATH {
            get {
                return ResourceManager.GetString("E_UNKNOWN_ITEM_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Readonly.
        /// </summary>
        internal static string E_WRITEONLY {
            get {
                return ResourceManager.GetString("E_WRITEONLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit....
        /// </summary>
        internal static string EditMI {
            get {
                return ResourceManager.GetString("EditMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hours.
        /// </summary>
        internal static string ELAPSED_ACT_H {
            get {
                return ResourceManager.GetString("ELAPSED_ACT_H", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to milliseconds.
        /// </summary>
        internal static string ELAPSED_ACT_MS {
            get {
                return ResourceManager.GetString("ELAPSED_ACT_MS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to seconds.
        /// </summary>
        internal static string ELAPSED_ACT_S {
            get {
                return ResourceManager.GetString("ELAPSED_ACT_S", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Atomic function duration time: .
        /// </summary>
        internal static string ELAPSED_FUNC {
            get {
                return ResourceManager.GetString("ELAPSED_FUNC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hours.
        /// </summary>
        internal static string ELAPSED_SUM_H {
            get {
                return ResourceManager.GetString("ELAPSED_SUM_H", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ms.
        /// </summary>
        internal static string ELAPSED_SUM_MS {
            get {
                return ResourceManager.GetString("ELAPSED_SUM_MS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to s.
        /// </summary>
        internal static string ELAPSED_SUM_S {
            get {
                return ResourceManager.GetString("ELAPSED_SUM_S", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email....
        /// </summary>
        internal static string EmailMI {
            get {
                return ResourceManager.GetString("EmailMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string ENABLE_CH {
            get {
                return ResourceManager.GetString("ENABLE_CH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Availability of this parameter.
        /// </summary>
        internal static string ENABLE_CH_INFO {
            get {
                return ResourceManager.GetString("ENABLE_CH_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabling conditon.
        /// </summary>
        internal static string ENABLE_COND {
            get {
                return ResourceManager.GetString("ENABLE_COND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condition to make the parameter available.
        /// </summary>
        internal static string ENABLE_COND_INFO {
            get {
                return ResourceManager.GetString("ENABLE_COND_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Configuration.
        /// </summary>
        internal static string EnableConfigMI {
            get {
                return ResourceManager.GetString("EnableConfigMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to English.
        /// </summary>
        internal static string EnglishMI {
            get {
                return ResourceManager.GetString("EnglishMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error!.
        /// </summary>
        internal static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error color.
        /// </summary>
        internal static string ERRORCOLORPROP {
            get {
                return ResourceManager.GetString("ERRORCOLORPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backgroundcolor in case not valid data.
        /// </summary>
        internal static string ERRORCOLORPROPDESCR {
            get {
                return ResourceManager.GetString("ERRORCOLORPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Errors....
        /// </summary>
        internal static string ErrorsMI {
            get {
                return ResourceManager.GetString("ErrorsMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error time.
        /// </summary>
        internal static string ERRORTIME {
            get {
                return ResourceManager.GetString("ERRORTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        internal static string EU {
            get {
                return ResourceManager.GetString("EU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        internal static string EU_Info {
            get {
                return ResourceManager.GetString("EU_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Events....
        /// </summary>
        internal static string EventMI {
            get {
                return ResourceManager.GetString("EventMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excel Files (*.xls)|*.xls.
        /// </summary>
        internal static string EXCEL_FILES {
            get {
                return ResourceManager.GetString("EXCEL_FILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit.
        /// </summary>
        internal static string ExitMI {
            get {
                return ResourceManager.GetString("ExitMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No set of parameters selected. Nothing can be exported.
        /// </summary>
        internal static string EXPORT_NOSETS {
            get {
                return ResourceManager.GetString("EXPORT_NOSETS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while export!.
        /// </summary>
        internal static string EXPORT_NOTDONE {
            get {
                return ResourceManager.GetString("EXPORT_NOTDONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Parameter.
        /// </summary>
        internal static string EXPORT_PARAMETER {
            get {
                return ResourceManager.GetString("EXPORT_PARAMETER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Receipe.
        /// </summary>
        internal static string EXPORT_RECEIPE {
            get {
                return ResourceManager.GetString("EXPORT_RECEIPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File.
        /// </summary>
        internal static string EXPORTFILE {
            get {
                return ResourceManager.GetString("EXPORTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Data.
        /// </summary>
        internal static string EXPORTFRM {
            get {
                return ResourceManager.GetString("EXPORTFRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export.
        /// </summary>
        internal static string ExportMI {
            get {
                return ResourceManager.GetString("ExportMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export to Access....
        /// </summary>
        internal static string ExportToAccessMI {
            get {
                return ResourceManager.GetString("ExportToAccessMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export to CSV....
        /// </summary>
        internal static string ExportToCsvMI {
            get {
                return ResourceManager.GetString("ExportToCsvMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export to SQL Server....
        /// </summary>
        internal static string ExportToSQL2005MI {
            get {
                return ResourceManager.GetString("ExportToSQL2005MI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export to XML....
        /// </summary>
        internal static string ExportToXmlMI {
            get {
                return ResourceManager.GetString("ExportToXmlMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receipe to TXT....
        /// </summary>
        internal static string ExportTxtReceipeMI {
            get {
                return ResourceManager.GetString("ExportTxtReceipeMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier ID.
        /// </summary>
        internal static string F_NO {
            get {
                return ResourceManager.GetString("F_NO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier ID.
        /// </summary>
        internal static string F_NO_INFO {
            get {
                return ResourceManager.GetString("F_NO_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fast diagramm.
        /// </summary>
        internal static string fast_diagram {
            get {
                return ResourceManager.GetString("fast_diagram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier ID.
        /// </summary>
        internal static string FB_NO {
            get {
                return ResourceManager.GetString("FB_NO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier ID.
        /// </summary>
        internal static string FB_NO_INFO {
            get {
                return ResourceManager.GetString("FB_NO_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File.
        /// </summary>
        internal static string FILE {
            get {
                return ResourceManager.GetString("FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File already exists. Really overwrite?
        /// </summary>
        internal static string FILE_EXIST {
            get {
                return ResourceManager.GetString("FILE_EXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File.
        /// </summary>
        internal static string FILE_INFO {
            get {
                return ResourceManager.GetString("FILE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File does not yet exists.
        /// </summary>
        internal static string FILE_NOT_EXIST {
            get {
                return ResourceManager.GetString("FILE_NOT_EXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File already exists. Really overwrite?
        /// </summary>
        internal static string FILE_OVERWRITE {
            get {
                return ResourceManager.GetString("FILE_OVERWRITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Manager.
        /// </summary>
        internal static string FILEMANAGER_FRM {
            get {
                return ResourceManager.GetString("FILEMANAGER_FRM", resourceCulture);
            }
        }
    }
}
