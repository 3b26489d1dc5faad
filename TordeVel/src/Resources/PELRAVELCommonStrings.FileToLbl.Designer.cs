namespace TordeVel.Resources {
    using System;
    
    
    internal partial class PELRAVELCommonStrings {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hide searched for.
        /// </summary>
        internal static string FilemanagertoolStripButton {
            get {
                return ResourceManager.GetString("FilemanagertoolStripButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &amp;File searched for.
        /// </summary>
        internal static string FileMI {
            get {
                return ResourceManager.GetString("FileMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Files from device searched for.
        /// </summary>
        internal static string FILESFROMDEVICE {
            get {
                return ResourceManager.GetString("FILESFROMDEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filter for process picture searched for.
        /// </summary>
        internal static string FilterProcessPic {
            get {
                return ResourceManager.GetString("FilterProcessPic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filter for reports searched for.
        /// </summary>
        internal static string FilterReport {
            get {
                return ResourceManager.GetString("FilterReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Floating point (Simatic) searched for.
        /// </summary>
        internal static string FLOAT {
            get {
                return ResourceManager.GetString("FLOAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Floating point (IEEE) searched for.
        /// </summary>
        internal static string FLOATIEEE {
            get {
                return ResourceManager.GetString("FLOATIEEE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KS300/1000 float searched for.
        /// </summary>
        internal static string FLOATKS3010 {
            get {
                return ResourceManager.GetString("FLOATKS3010", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Font searched for.
        /// </summary>
        internal static string FONTPROP {
            get {
                return ResourceManager.GetString("FONTPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Font of the grid header searched for.
        /// </summary>
        internal static string FONTPROPDESCR {
            get {
                return ResourceManager.GetString("FONTPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Footer searched for.
        /// </summary>
        internal static string FOOTERPROP {
            get {
                return ResourceManager.GetString("FOOTERPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Format of the footer text searched for.
        /// </summary>
        internal static string FOOTERPROPDESCR {
            get {
                return ResourceManager.GetString("FOOTERPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Format searched for.
        /// </summary>
        internal static string FORMAT {
            get {
                return ResourceManager.GetString("FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wrong formula searched for.
        /// </summary>
        internal static string FORMULAR_CAP {
            get {
                return ResourceManager.GetString("FORMULAR_CAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die You made a mistake in your distillation. &apos;  searched for.
        /// </summary>
        internal static string FORMULARERROR {
            get {
                return ResourceManager.GetString("FORMULARERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Should be an interactive PC connection to be established? searched for.
        /// </summary>
        internal static string FRM_ACTIVATE {
            get {
                return ResourceManager.GetString("FRM_ACTIVATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Configuration of KS 108 server searched for.
        /// </summary>
        internal static string FRM_ADDKS108 {
            get {
                return ResourceManager.GetString("FRM_ADDKS108", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alarm value searched for.
        /// </summary>
        internal static string FRM_ALARMCOMENT {
            get {
                return ResourceManager.GetString("FRM_ALARMCOMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SIMATIC to Binary V2 Converter - Progress searched for.
        /// </summary>
        internal static string FRM_CONVERTPROGRESS {
            get {
                return ResourceManager.GetString("FRM_CONVERTPROGRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Customer screen searched for.
        /// </summary>
        internal static string FRM_DESIGNER {
            get {
                return ResourceManager.GetString("FRM_DESIGNER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Email searched for.
        /// </summary>
        internal static string FRM_EMAIL {
            get {
                return ResourceManager.GetString("FRM_EMAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection of project or DLL searched for.
        /// </summary>
        internal static string FRM_FILESEL {
            get {
                return ResourceManager.GetString("FRM_FILESEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General searched for.
        /// </summary>
        internal static string FRM_GENERAL {
            get {
                return ResourceManager.GetString("FRM_GENERAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die History groups searched for.
        /// </summary>
        internal static string FRM_HISGRP {
            get {
                return ResourceManager.GetString("FRM_HISGRP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Import searched for.
        /// </summary>
        internal static string FRM_IMPORT {
            get {
                return ResourceManager.GetString("FRM_IMPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KS108 data generator searched for.
        /// </summary>
        internal static string FRM_KS108PROGRAMMER {
            get {
                return ResourceManager.GetString("FRM_KS108PROGRAMMER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die License searched for.
        /// </summary>
        internal static string FRM_LICENSE {
            get {
                return ResourceManager.GetString("FRM_LICENSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Create a new program searched for.
        /// </summary>
        internal static string FRM_NEWPROGRAM {
            get {
                return ResourceManager.GetString("FRM_NEWPROGRAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Create a new project searched for.
        /// </summary>
        internal static string FRM_NEWPROJECT {
            get {
                return ResourceManager.GetString("FRM_NEWPROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection of project searched for.
        /// </summary>
        internal static string FRM_PROJECTSEL {
            get {
                return ResourceManager.GetString("FRM_PROJECTSEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection of report searched for.
        /// </summary>
        internal static string FRM_REPORTSEL {
            get {
                return ResourceManager.GetString("FRM_REPORTSEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search searched for.
        /// </summary>
        internal static string FRM_SEARCH {
            get {
                return ResourceManager.GetString("FRM_SEARCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection of interface searched for.
        /// </summary>
        internal static string FRM_SELECTIFC {
            get {
                return ResourceManager.GetString("FRM_SELECTIFC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection of items searched for.
        /// </summary>
        internal static string FRM_SELITEMS {
            get {
                return ResourceManager.GetString("FRM_SELITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Server status searched for.
        /// </summary>
        internal static string FRM_SERVERSTATUS {
            get {
                return ResourceManager.GetString("FRM_SERVERSTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Username and password searched for.
        /// </summary>
        internal static string FRM_USERANDPASSWORD {
            get {
                return ResourceManager.GetString("FRM_USERANDPASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die From searched for.
        /// </summary>
        internal static string FROM_USER {
            get {
                return ResourceManager.GetString("FROM_USER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Function editor searched for.
        /// </summary>
        internal static string FUNCEDITOR_CAP {
            get {
                return ResourceManager.GetString("FUNCEDITOR_CAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Function tree searched for.
        /// </summary>
        internal static string FUNCTION_TREE {
            get {
                return ResourceManager.GetString("FUNCTION_TREE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General configuration searched for.
        /// </summary>
        internal static string GeneralConfigMI {
            get {
                return ResourceManager.GetString("GeneralConfigMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General data searched for.
        /// </summary>
        internal static string GeneralDataMI {
            get {
                return ResourceManager.GetString("GeneralDataMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General searched for.
        /// </summary>
        internal static string GENERALPROPERTY {
            get {
                return ResourceManager.GetString("GENERALPROPERTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die German searched for.
        /// </summary>
        internal static string GermanMI {
            get {
                return ResourceManager.GetString("GermanMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The following files are available to the equipment: searched for.
        /// </summary>
        internal static string GETFILELISTRESULT {
            get {
                return ResourceManager.GetString("GETFILELISTRESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Good searched for.
        /// </summary>
        internal static string good {
            get {
                return ResourceManager.GetString("good", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color gradient searched for.
        /// </summary>
        internal static string GRADIENT {
            get {
                return ResourceManager.GetString("GRADIENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allows the selection of begin and end values in which the color range changes from standard to high searched for.
        /// </summary>
        internal static string GRADIENT_INFO {
            get {
                return ResourceManager.GetString("GRADIENT_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Graphic searched for.
        /// </summary>
        internal static string GraphicMI {
            get {
                return ResourceManager.GetString("GraphicMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Graph parameters searched for.
        /// </summary>
        internal static string GRAPHPARA_TREE {
            get {
                return ResourceManager.GetString("GRAPHPARA_TREE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entry searched for.
        /// </summary>
        internal static string GRB_INPUTMODE {
            get {
                return ResourceManager.GetString("GRB_INPUTMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reduction searched for.
        /// </summary>
        internal static string GRB_REDUCTIONTYPE {
            get {
                return ResourceManager.GetString("GRB_REDUCTIONTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value type searched for.
        /// </summary>
        internal static string GRB_VALUETYPE {
            get {
                return ResourceManager.GetString("GRB_VALUETYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New equipment options searched for.
        /// </summary>
        internal static string GRPB_NEWDEVOPT {
            get {
                return ResourceManager.GetString("GRPB_NEWDEVOPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Item prefix and suffix in case the equipment can contain multiple KS108 server searched for.
        /// </summary>
        internal static string GRPB_PREFIX {
            get {
                return ResourceManager.GetString("GRPB_PREFIX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Parameter searched for.
        /// </summary>
        internal static string Header_Col_0 {
            get {
                return ResourceManager.GetString("Header_Col_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value searched for.
        /// </summary>
        internal static string Header_Col_1 {
            get {
                return ResourceManager.GetString("Header_Col_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ok searched for.
        /// </summary>
        internal static string Header_Col_2 {
            get {
                return ResourceManager.GetString("Header_Col_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Header searched for.
        /// </summary>
        internal static string HEADERPROP {
            get {
                return ResourceManager.GetString("HEADERPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Format of the header text searched for.
        /// </summary>
        internal static string HEADERPROPDESCR {
            get {
                return ResourceManager.GetString("HEADERPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Help searched for.
        /// </summary>
        internal static string HelpMI {
            get {
                return ResourceManager.GetString("HelpMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;Historical archive, Data calc. extensions&gt; searched for.
        /// </summary>
        internal static string HI_TREE {
            get {
                return ResourceManager.GetString("HI_TREE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color in highcycle searched for.
        /// </summary>
        internal static string HICOLORPROP {
            get {
                return ResourceManager.GetString("HICOLORPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allows coloring depending on the value. Value above Highscale value is highcycle color searched for.
        /// </summary>
        internal static string HICOLORPROPDESCR {
            get {
                return ResourceManager.GetString("HICOLORPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hierarchy searched for.
        /// </summary>
        internal static string HIERACHIE {
            get {
                return ResourceManager.GetString("HIERACHIE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allows grouping of process values searched for.
        /// </summary>
        internal static string HIERACHIE_INFO {
            get {
                return ResourceManager.GetString("HIERACHIE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die High searched for.
        /// </summary>
        internal static string high {
            get {
                return ResourceManager.GetString("high", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die High range searched for.
        /// </summary>
        internal static string HIGH_RANGE {
            get {
                return ResourceManager.GetString("HIGH_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Process value limit for highcycle searched for.
        /// </summary>
        internal static string HIGH_RANGE_INFO {
            get {
                return ResourceManager.GetString("HIGH_RANGE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HighHigh searched for.
        /// </summary>
        internal static string highhigh {
            get {
                return ResourceManager.GetString("highhigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Highscale searched for.
        /// </summary>
        internal static string HIGHSCALE {
            get {
                return ResourceManager.GetString("HIGHSCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximum of scale range (switching point high/highhigh) searched for.
        /// </summary>
        internal static string HIGHSCALE_INFO {
            get {
                return ResourceManager.GetString("HIGHSCALE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;Historical archive, data calc. HIHI&gt; searched for.
        /// </summary>
        internal static string HIHI_TREE {
            get {
                return ResourceManager.GetString("HIHI_TREE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Highhigh color searched for.
        /// </summary>
        internal static string HIHICOLORPROP {
            get {
                return ResourceManager.GetString("HIHICOLORPROP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allows coloring depending on the value. Value above highhighscale value is highhigh color searched for.
        /// </summary>
        internal static string HIHICOLORPROPDESCR {
            get {
                return ResourceManager.GetString("HIHICOLORPROPDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtH searched for.
        /// </summary>
        internal static string HIS_ENABLEBIT {
            get {
                return ResourceManager.GetString("HIS_ENABLEBIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtF searched for.
        /// </summary>
        internal static string HIS_FORMAT {
            get {
                return ResourceManager.GetString("HIS_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtG searched for.
        /// </summary>
        internal static string HIS_GROUP {
            get {
                return ResourceManager.GetString("HIS_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtL searched for.
        /// </summary>
        internal static string HIS_INTV {
            get {
                return ResourceManager.GetString("HIS_INTV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtM searched for.
        /// </summary>
        internal static string HIS_Mode {
            get {
                return ResourceManager.GetString("HIS_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtD searched for.
        /// </summary>
        internal static string HIS_PATH {
            get {
                return ResourceManager.GetString("HIS_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtA searched for.
        /// </summary>
        internal static string HIS_READONLY {
            get {
                return ResourceManager.GetString("HIS_READONLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtB searched for.
        /// </summary>
        internal static string HIS_RINGBUFFER {
            get {
                return ResourceManager.GetString("HIS_RINGBUFFER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FmtO searched for.
        /// </summary>
        internal static string HIS_STORETIME {
            get {
                return ResourceManager.GetString("HIS_STORETIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die History searched for.
        /// </summary>
        internal static string HIS_TREE {
            get {
                return ResourceManager.GetString("HIS_TREE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die History groups searched for.
        /// </summary>
        internal static string HISGROUP {
            get {
                return ResourceManager.GetString("HISGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Creation of new history groups searched for.
        /// </summary>
        internal static string HISGROUP_INFO {
            get {
                return ResourceManager.GetString("HISGROUP_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die History groups searched for.
        /// </summary>
        internal static string HisGroupMI {
            get {
                return ResourceManager.GetString("HisGroupMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection of history group searched for.
        /// </summary>
        internal static string HISGROUPS {
            get {
                return ResourceManager.GetString("HISGROUPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diagram - Lines searched for.
        /// </summary>
        internal static string HISLINEDIA_FRM {
            get {
                return ResourceManager.GetString("HISLINEDIA_FRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lines searched for.
        /// </summary>
        internal static string HisLineDiaMI {
            get {
                return ResourceManager.GetString("HisLineDiaMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lines (X/t) searched for.
        /// </summary>
        internal static string HisLineXtDiaMI {
            get {
                return ResourceManager.GetString("HisLineXtDiaMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lines (X/Y) searched for.
        /// </summary>
        internal static string HisLineXyDiaMI {
            get {
                return ResourceManager.GetString("HisLineXyDiaMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diagram - Table searched for.
        /// </summary>
        internal static string HISTABLEDIA_FRM {
            get {
                return ResourceManager.GetString("HISTABLEDIA_FRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Table searched for.
        /// </summary>
        internal static string HisTableDiaMI {
            get {
                return ResourceManager.GetString("HisTableDiaMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rows searched for.
        /// </summary>
        internal static string HISTABPARAM_DESCR_LINENO {
            get {
                return ResourceManager.GetString("HISTABPARAM_DESCR_LINENO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximum rows searched for.
        /// </summary>
        internal static string HISTABPARAM_DESCR_MAXROWS {
            get {
                return ResourceManager.GetString("HISTABPARAM_DESCR_MAXROWS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Minimum rows searched for.
        /// </summary>
        internal static string HISTABPARAM_DESCR_MINROWS {
            get {
                return ResourceManager.GetString("HISTABPARAM_DESCR_MINROWS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scrollbar searched for.
        /// </summary>
        internal static string HISTABPARAM_DESCR_SCROLLBARS {
            get {
                return ResourceManager.GetString("HISTABPARAM_DESCR_SCROLLBARS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rows searched for.
        /// </summary>
        internal static string HISTABPARAM_LINENO {
            get {
                return ResourceManager.GetString("HISTABPARAM_LINENO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximum rows searched for.
        /// </summary>
        internal static string HISTABPARAM_MAXROWS {
            get {
                return ResourceManager.GetString("HISTABPARAM_MAXROWS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Minimum rows searched for.
        /// </summary>
        internal static string HISTABPARAM_MINROWS {
            get {
                return ResourceManager.GetString("HISTABPARAM_MINROWS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Always display scroll bars searched for.
        /// </summary>
        internal static string HISTABPARAM_SCROLLBARS {
            get {
                return ResourceManager.GetString("HISTABPARAM_SCROLLBARS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diagram - Lines(X/Y) searched for.
        /// </summary>
        internal static string HISXYLINEDIA_FRM {
            get {
                return ResourceManager.GetString("HISXYLINEDIA_FRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Content searched for.
        /// </summary>
        internal static string HlpContentMI {
            get {
                return ResourceManager.GetString("HlpContentMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Index searched for.
        /// </summary>
        internal static string HlpIndexMI {
            get {
                return ResourceManager.GetString("HlpIndexMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search searched for.
        /// </summary>
        internal static string HlpSearchMI {
            get {
                return ResourceManager.GetString("HlpSearchMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Description = &lt;HOLE_IF_TEXT&gt;, Reason = &lt;HOLE_IF_REASON_TEXT&gt;. searched for.
        /// </summary>
        internal static string HOLEIFERROR {
            get {
                return ResourceManager.GetString("HOLEIFERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die InterfaceError searched for.
        /// </summary>
        internal static string HOLEIFERRORDESCR {
            get {
                return ResourceManager.GetString("HOLEIFERRORDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die History - Lines searched for.
        /// </summary>
        internal static string HourHisLineMI {
            get {
                return ResourceManager.GetString("HourHisLineMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Graphic and Table searched for.
        /// </summary>
        internal static string HourRepBothMI {
            get {
                return ResourceManager.GetString("HourRepBothMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Graphic searched for.
        /// </summary>
        internal static string HourRepGraphicMI {
            get {
                return ResourceManager.GetString("HourRepGraphicMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hour reports searched for.
        /// </summary>
        internal static string HourRepMI {
            get {
                return ResourceManager.GetString("HourRepMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Table searched for.
        /// </summary>
        internal static string HourRepTableMI {
            get {
                return ResourceManager.GetString("HourRepTableMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dead band searched for.
        /// </summary>
        internal static string HYSTERESE {
            get {
                return ResourceManager.GetString("HYSTERESE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Defines the dead band range for Running, Good and Bad reason messages searched for.
        /// </summary>
        internal static string HYSTERESE_INFO {
            get {
                return ResourceManager.GetString("HYSTERESE_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Interface number searched for.
        /// </summary>
        internal static string IFC_NO {
            get {
                return ResourceManager.GetString("IFC_NO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Minimum of cooperation partner for one or no hole interface searched for.
        /// </summary>
        internal static string IFC_NO_INFO {
            get {
                return ResourceManager.GetString("IFC_NO_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Import folder  searched for.
        /// </summary>
        internal static string IMPORT_FOLDERMSG {
            get {
                return ResourceManager.GetString("IMPORT_FOLDERMSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Recipe import searched for.
        /// </summary>
        internal static string IMPORT_RECEIPE {
            get {
                return ResourceManager.GetString("IMPORT_RECEIPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Import DLL searched for.
        /// </summary>
        internal static string ImportMI {
            get {
                return ResourceManager.GetString("ImportMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TLB file (*.tlb)|*.tlb searched for.
        /// </summary>
        internal static string ImportTLB {
            get {
                return ResourceManager.GetString("ImportTLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Recipe import (ASCII) searched for.
        /// </summary>
        internal static string ImportTxtReceipeMI {
            get {
                return ResourceManager.GetString("ImportTxtReceipeMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die _Global_Info_ searched for.
        /// </summary>
        internal static string INFO {
            get {
                return ResourceManager.GetString("INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Input searched for.
        /// </summary>
        internal static string InputMI {
            get {
                return ResourceManager.GetString("InputMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Insert a copy of process picture searched for.
        /// </summary>
        internal static string insertCopyOfSegmMI {
            get {
                return ResourceManager.GetString("insertCopyOfSegmMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Insert process picture searched for.
        /// </summary>
        internal static string insertSegmMI {
            get {
                return ResourceManager.GetString("insertSegmMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fixedpoint searched for.
        /// </summary>
        internal static string INT {
            get {
                return ResourceManager.GetString("INT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;MSIINTERFACE&gt; searched for.
        /// </summary>
        internal static string INTERNAL_IFC {
            get {
                return ResourceManager.GetString("INTERNAL_IFC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fixedpoint with Addresses searched for.
        /// </summary>
        internal static string INTMB {
            get {
                return ResourceManager.GetString("INTMB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Integer, Addresses searched for.
        /// </summary>
        internal static string INTV {
            get {
                return ResourceManager.GetString("INTV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection from list: Integer and Addresses searched for.
        /// </summary>
        internal static string INTV_INFO {
            get {
                return ResourceManager.GetString("INTV_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IP address searched for.
        /// </summary>
        internal static string IPADDR {
            get {
                return ResourceManager.GetString("IPADDR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IP address of where the equipment is which we want to request searched for.
        /// </summary>
        internal static string IPADDR_INFO {
            get {
                return ResourceManager.GetString("IPADDR_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Itemcheck failed, Error Code = 0x{0:x} searched for.
        /// </summary>
        internal static string ITEM_CHECKERROR {
            get {
                return ResourceManager.GetString("ITEM_CHECKERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Item files searched for.
        /// </summary>
        internal static string ITEM_FILES {
            get {
                return ResourceManager.GetString("ITEM_FILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Itemlist is not added yet. Please do a &apos;Item check&apos;. searched for.
        /// </summary>
        internal static string ITEM_NOTADDED {
            get {
                return ResourceManager.GetString("ITEM_NOTADDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die One item must be selected searched for.
        /// </summary>
        internal static string ITEM_SEL {
            get {
                return ResourceManager.GetString("ITEM_SEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for wrong values searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_ERRORCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_ERRORCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Item name&quot; not included in item name searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_FROMCONF {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_FROMCONF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name to be displayed. If empty, the item name is used. searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_HEADER {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_HEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for high values searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_HICOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_HICOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for very high values searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_HIHICOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_HIHICOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Item: Name of the stored historical item (e.g. TG360BA_S124, uninterpreted) searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_ITAMANDPID {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_ITAMANDPID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Item name&quot; not included bin item name searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_ITEMNAME {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_ITEMNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Item name&quot; + &quot;PID no.&quot; included in item name searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_ITEMNAME_PID {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_ITEMNAME_PID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for low values searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_LOCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_LOCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for very low values searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_LOLOCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_LOLOCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PID no.: No of the stored historical item in history database (e.g. 24) searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_PID {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_PID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Type of process value calculation (1=Minimum, 2=Maximum, 3=Average or 4=Sum) for &quot;Item&quot; and &quot;PID&quot; + Time resolution of the stored history value.  Reduction mode depends on the use of history lib extension &quot;data calc. HiHi&quot; where you can combine up to 16 process values (formulas) in order to establish one single history value. If &quot;Calculation of plant value base&quot; is activated, &quot;Reduction mode&quot; selection is ignored. Item: Name of the stored historical item (e.g. TG360BA_S124, uninterpreted) searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_REDUCTIONMODE {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_REDUCTIONMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Type of process value calculation (1=Minimum, 2=Maximum, 3=Average or 4=Sum) for &quot;data calc. HiHi &quot; and time resolution of the stored history value and time resolution for calculation searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_REDUCTIONTIME {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_REDUCTIONTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extended Format settings: Managed mode searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_SHOWDATE {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_SHOWDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extended Format settings: Anonymous mode searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_SHOWNAME {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_SHOWNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Time resolution of the stored history value searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_SHOWUNIT {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_SHOWUNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Format settings for process value&quot;PID&quot; + Time resolution of the stored history value + Type of process value calculation (string, e.g. MIN or MAX) for &quot;Item&quot; and &quot;PID&quot;. Reduction mode depends on the use of history lib extension &quot;data calc. HiHi&quot; where you can combine up to 16 process values (formulas) in order to establish one single history value. If &quot;Calculation of plant value base&quot; is activated, &quot;Reduction mode&quot; selection is ignored. Item: Name of the stored historical item (e.g. TG360BA_S124, uninterpreted) searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_SHOWVALUE {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_SHOWVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for standard PV searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_STDCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_STDCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unit to be displayed. If empty, the item unit is used. searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_UNIT {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_UNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Calculation of the value base searched for.
        /// </summary>
        internal static string ITEMPARAM_DESCR_USEREDUCTION {
            get {
                return ResourceManager.GetString("ITEMPARAM_DESCR_USEREDUCTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for wrong values searched for.
        /// </summary>
        internal static string ITEMPARAM_ERRORCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_ERRORCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die from configuration searched for.
        /// </summary>
        internal static string ITEMPARAM_FROMCONF {
            get {
                return ResourceManager.GetString("ITEMPARAM_FROMCONF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Header searched for.
        /// </summary>
        internal static string ITEMPARAM_HEADER {
            get {
                return ResourceManager.GetString("ITEMPARAM_HEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for high values searched for.
        /// </summary>
        internal static string ITEMPARAM_HIHICOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_HIHICOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Itemname and PID searched for.
        /// </summary>
        internal static string ITEMPARAM_ITAMANDPID {
            get {
                return ResourceManager.GetString("ITEMPARAM_ITAMANDPID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Itemname searched for.
        /// </summary>
        internal static string ITEMPARAM_ITEMNAME {
            get {
                return ResourceManager.GetString("ITEMPARAM_ITEMNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Itemname and PID searched for.
        /// </summary>
        internal static string ITEMPARAM_ITEMNAME_PID {
            get {
                return ResourceManager.GetString("ITEMPARAM_ITEMNAME_PID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for low values searched for.
        /// </summary>
        internal static string ITEMPARAM_LOCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_LOCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for low low values searched for.
        /// </summary>
        internal static string ITEMPARAM_LOLOCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_LOLOCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for low low values searched for.
        /// </summary>
        internal static string ITEMPARAM_LOLOCOLOR2 {
            get {
                return ResourceManager.GetString("ITEMPARAM_LOLOCOLOR2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PID no. searched for.
        /// </summary>
        internal static string ITEMPARAM_PID {
            get {
                return ResourceManager.GetString("ITEMPARAM_PID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reduction mode searched for.
        /// </summary>
        internal static string ITEMPARAM_REDUCTIONMODE {
            get {
                return ResourceManager.GetString("ITEMPARAM_REDUCTIONMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Time resolution searched for.
        /// </summary>
        internal static string ITEMPARAM_REDUCTIONTIME {
            get {
                return ResourceManager.GetString("ITEMPARAM_REDUCTIONTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scale searched for.
        /// </summary>
        internal static string ITEMPARAM_SCALE {
            get {
                return ResourceManager.GetString("ITEMPARAM_SCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extended format settings searched for.
        /// </summary>
        internal static string ITEMPARAM_SHOWDATE {
            get {
                return ResourceManager.GetString("ITEMPARAM_SHOWDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extended format settings searched for.
        /// </summary>
        internal static string ITEMPARAM_SHOWNAME {
            get {
                return ResourceManager.GetString("ITEMPARAM_SHOWNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Assigned unit searched for.
        /// </summary>
        internal static string ITEMPARAM_SHOWUNIT {
            get {
                return ResourceManager.GetString("ITEMPARAM_SHOWUNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value text format searched for.
        /// </summary>
        internal static string ITEMPARAM_SHOWVALUE {
            get {
                return ResourceManager.GetString("ITEMPARAM_SHOWVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color for standard PV searched for.
        /// </summary>
        internal static string ITEMPARAM_STDCOLOR {
            get {
                return ResourceManager.GetString("ITEMPARAM_STDCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unit searched for.
        /// </summary>
        internal static string ITEMPARAM_UNIT {
            get {
                return ResourceManager.GetString("ITEMPARAM_UNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Type of reduction searched for.
        /// </summary>
        internal static string ITEMPARAM_USEREDUCTION {
            get {
                return ResourceManager.GetString("ITEMPARAM_USEREDUCTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Item properties searched for.
        /// </summary>
        internal static string ITEMPROPFRM {
            get {
                return ResourceManager.GetString("ITEMPROPFRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Item tree searched for.
        /// </summary>
        internal static string ItemTree {
            get {
                return ResourceManager.GetString("ItemTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KS108 directory searched for.
        /// </summary>
        internal static string KS108DIR {
            get {
                return ResourceManager.GetString("KS108DIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Needed for processing the file from KS108 server searched for.
        /// </summary>
        internal static string KS108DIR_INFO {
            get {
                return ResourceManager.GetString("KS108DIR_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Last update searched for.
        /// </summary>
        internal static string LASTUPDATE {
            get {
                return ResourceManager.GetString("LASTUPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Account searched for.
        /// </summary>
        internal static string LBL_ACCOUNT {
            get {
                return ResourceManager.GetString("LBL_ACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Server-acknowledge time searched for.
        /// </summary>
        internal static string LBL_ACKTIME {
            get {
                return ResourceManager.GetString("LBL_ACKTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ActiveProject searched for.
        /// </summary>
        internal static string LBL_ACTIVEPROJECT {
            get {
                return ResourceManager.GetString("LBL_ACTIVEPROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AddParam searched for.
        /// </summary>
        internal static string LBL_ADDPARAM {
            get {
                return ResourceManager.GetString("LBL_ADDPARAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AlarmIn searched for.
        /// </summary>
        internal static string LBL_ALARMIN {
            get {
                return ResourceManager.GetString("LBL_ALARMIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AlarmOut searched for.
        /// </summary>
        internal static string LBL_ALARMOUT {
            get {
                return ResourceManager.GetString("LBL_ALARMOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AlrDir searched for.
        /// </summary>
        internal static string LBL_ALRDIR {
            get {
                return ResourceManager.GetString("LBL_ALRDIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Append searched for.
        /// </summary>
        internal static string LBL_APPEND {
            get {
                return ResourceManager.GetString("LBL_APPEND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Appenders searched for.
        /// </summary>
        internal static string LBL_ATTACHMENT {
            get {
                return ResourceManager.GetString("LBL_ATTACHMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Author searched for.
        /// </summary>
        internal static string LBL_AUTHOR {
            get {
                return ResourceManager.GetString("LBL_AUTHOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BaseDir searched for.
        /// </summary>
        internal static string LBL_BASEDIR {
            get {
                return ResourceManager.GetString("LBL_BASEDIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SrepDir searched for.
        /// </summary>
        internal static string LBL_BATCHDIR {
            get {
                return ResourceManager.GetString("LBL_BATCHDIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Code searched for.
        /// </summary>
        internal static string LBL_CODE {
            get {
                return ResourceManager.GetString("LBL_CODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Company searched for.
        /// </summary>
        internal static string LBL_COMPANY {
            get {
                return ResourceManager.GetString("LBL_COMPANY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Server current time searched for.
        /// </summary>
        internal static string LBL_CURRENTTIME {
            get {
                return ResourceManager.GetString("LBL_CURRENTTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DataDir searched for.
        /// </summary>
        internal static string LBL_DATADIR {
            get {
                return ResourceManager.GetString("LBL_DATADIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Date searched for.
        /// </summary>
        internal static string LBL_DATE {
            get {
                return ResourceManager.GetString("LBL_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DBG_DEBUG searched for.
        /// </summary>
        internal static string LBL_DBGDEBUG {
            get {
                return ResourceManager.GetString("LBL_DBGDEBUG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DBG_ERROR searched for.
        /// </summary>
        internal static string LBL_DBGERROR {
            get {
                return ResourceManager.GetString("LBL_DBGERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DBG_INFO searched for.
        /// </summary>
        internal static string LBL_DBGINFO {
            get {
                return ResourceManager.GetString("LBL_DBGINFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DBG_WARNING searched for.
        /// </summary>
        internal static string LBL_DBGWARNING {
            get {
                return ResourceManager.GetString("LBL_DBGWARNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeadBand searched for.
        /// </summary>
        internal static string LBL_DEADBAND {
            get {
                return ResourceManager.GetString("LBL_DEADBAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DebugFile searched for.
        /// </summary>
        internal static string LBL_DEBUGFILE {
            get {
                return ResourceManager.GetString("LBL_DEBUGFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Default locale searched for.
        /// </summary>
        internal static string LBL_DEFAULTLOCALE {
            get {
                return ResourceManager.GetString("LBL_DEFAULTLOCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DestDB searched for.
        /// </summary>
        internal static string LBL_DESTDB {
            get {
                return ResourceManager.GetString("LBL_DESTDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeviceAddress searched for.
        /// </summary>
        internal static string LBL_DEVADDR {
            get {
                return ResourceManager.GetString("LBL_DEVADDR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeviceDescription searched for.
        /// </summary>
        internal static string LBL_DEVDESCR {
            get {
                return ResourceManager.GetString("LBL_DEVDESCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DeviceRetryTime searched for.
        /// </summary>
        internal static string LBL_DEVICERETRYTIME {
            get {
                return ResourceManager.GetString("LBL_DEVICERETRYTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DisableHiresClock searched for.
        /// </summary>
        internal static string LBL_DISABLEHIRESCLOCK {
            get {
                return ResourceManager.GetString("LBL_DISABLEHIRESCLOCK", resourceCulture);
            }
        }
    }
}
