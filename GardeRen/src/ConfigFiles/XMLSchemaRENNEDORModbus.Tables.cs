using System.Data;

namespace GardeRen.ConfigFiles {
    // The tables of the typed DataSet whose InitClass and InitVars are in the two files beside
    // this one: each table has its data columns and the hidden *_Id key columns of the nesting.
    public partial class XMLSchemaRENNEDORModbus : DataSet {
        public XMLSchemaRENNEDORModbus() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        private DataRelation relationDeviceList_Device, relationDevice_FunctionList, relationFunctionList_Function, relationFunction_ConfigurationList, relationConfigurationList_Configuration, relationFunction_ParameterList, relationParameterList_Parameter, relationFunction_SignalList, relationSignalList_Signal, relationDevice_ChannelList, relationChannelList_Channel, relationChannel_FunctionListCh, relationFunctionListCh_FunctionCh, relationFunctionCh_ConfigurationListCh, relationConfigurationListCh_ConfigurationCh, relationFunctionCh_ParameterListCh, relationParameterListCh_ParameterCh, relationFunctionCh_SignalListCh, relationSignalListCh_SignalCh;
        private DeviceListDataTable tableDeviceList;
        public DeviceListDataTable DeviceList { get { return this.tableDeviceList; } }
        private DeviceDataTable tableDevice;
        public DeviceDataTable Device { get { return this.tableDevice; } }
        private FunctionListDataTable tableFunctionList;
        public FunctionListDataTable FunctionList { get { return this.tableFunctionList; } }
        private FunctionDataTable tableFunction;
        public FunctionDataTable Function { get { return this.tableFunction; } }
        private ConfigurationListDataTable tableConfigurationList;
        public ConfigurationListDataTable ConfigurationList { get { return this.tableConfigurationList; } }
        private ConfigurationDataTable tableConfiguration;
        public ConfigurationDataTable Configuration { get { return this.tableConfiguration; } }
        private ParameterListDataTable tableParameterList;
        public ParameterListDataTable ParameterList { get { return this.tableParameterList; } }
        private ParameterDataTable tableParameter;
        public ParameterDataTable Parameter { get { return this.tableParameter; } }
        private SignalListDataTable tableSignalList;
        public SignalListDataTable SignalList { get { return this.tableSignalList; } }
        private SignalDataTable tableSignal;
        public SignalDataTable Signal { get { return this.tableSignal; } }
        private ChannelListDataTable tableChannelList;
        public ChannelListDataTable ChannelList { get { return this.tableChannelList; } }
        private ChannelDataTable tableChannel;
        public ChannelDataTable Channel { get { return this.tableChannel; } }
        private FunctionListChDataTable tableFunctionListCh;
        public FunctionListChDataTable FunctionListCh { get { return this.tableFunctionListCh; } }
        private FunctionChDataTable tableFunctionCh;
        public FunctionChDataTable FunctionCh { get { return this.tableFunctionCh; } }
        private ConfigurationListChDataTable tableConfigurationListCh;
        public ConfigurationListChDataTable ConfigurationListCh { get { return this.tableConfigurationListCh; } }
        private ConfigurationChDataTable tableConfigurationCh;
        public ConfigurationChDataTable ConfigurationCh { get { return this.tableConfigurationCh; } }
        private ParameterListChDataTable tableParameterListCh;
        public ParameterListChDataTable ParameterListCh { get { return this.tableParameterListCh; } }
        private ParameterChDataTable tableParameterCh;
        public ParameterChDataTable ParameterCh { get { return this.tableParameterCh; } }
        private SignalListChDataTable tableSignalListCh;
        public SignalListChDataTable SignalListCh { get { return this.tableSignalListCh; } }
        private SignalChDataTable tableSignalCh;
        public SignalChDataTable SignalCh { get { return this.tableSignalCh; } }

        /// <summary>A table with its own hidden, counting key column and the key of its parent.</summary>
        public class KeyedTable : DataTable {
            protected KeyedTable(string szName, string szParent, params string[] columns) : base(szName) {
                DataColumn key = new DataColumn(szName + "_Id", typeof(int), null, MappingType.Hidden);
                key.AutoIncrement = true;
                key.AllowDBNull = false;
                key.Unique = true;
                this.Columns.Add(key);
                this.PrimaryKey = new DataColumn[] { key };
                foreach (string col in columns)
                    this.Columns.Add(new DataColumn(col, typeof(string), null, MappingType.Element));
                if (szParent != null)
                    this.Columns.Add(new DataColumn(szParent + "_Id", typeof(int), null, MappingType.Hidden));
            }
            internal void InitVars() {
            }
        }
        public class DeviceListDataTable : KeyedTable {
            public DeviceListDataTable() : base("DeviceList", null) { }
            internal DataColumn DeviceList_IdColumn { get { return this.Columns["DeviceList_Id"]; } }
        }
        public class DeviceDataTable : KeyedTable {
            public DeviceDataTable() : base("Device", "DeviceList", "Type", "Language", "Protocol", "Operating_vers", "Index") { }
            internal DataColumn Device_IdColumn { get { return this.Columns["Device_Id"]; } }
            internal DataColumn DeviceList_IdColumn { get { return this.Columns["DeviceList_Id"]; } }
        }
        public class FunctionListDataTable : KeyedTable {
            public FunctionListDataTable() : base("FunctionList", "Device") { }
            internal DataColumn FunctionList_IdColumn { get { return this.Columns["FunctionList_Id"]; } }
            internal DataColumn Device_IdColumn { get { return this.Columns["Device_Id"]; } }
        }
        public class FunctionDataTable : KeyedTable {
            public FunctionDataTable() : base("Function", "FunctionList", "Name") { }
            internal DataColumn Function_IdColumn { get { return this.Columns["Function_Id"]; } }
            internal DataColumn FunctionList_IdColumn { get { return this.Columns["FunctionList_Id"]; } }
        }
        public class ConfigurationListDataTable : KeyedTable {
            public ConfigurationListDataTable() : base("ConfigurationList", "Function") { }
            internal DataColumn ConfigurationList_IdColumn { get { return this.Columns["ConfigurationList_Id"]; } }
            internal DataColumn Function_IdColumn { get { return this.Columns["Function_Id"]; } }
        }
        public class ConfigurationDataTable : KeyedTable {
            public ConfigurationDataTable() : base("Configuration", "ConfigurationList", "Name", "Description", "Default", "Access", "ValueOff", "ValueMin", "ValueMax", "ModbusInt", "ModbusFix1", "ModbusFloat", "Datatype") { }
            internal DataColumn Configuration_IdColumn { get { return this.Columns["Configuration_Id"]; } }
            internal DataColumn ConfigurationList_IdColumn { get { return this.Columns["ConfigurationList_Id"]; } }
        }
        public class ParameterListDataTable : KeyedTable {
            public ParameterListDataTable() : base("ParameterList", "Function") { }
            internal DataColumn ParameterList_IdColumn { get { return this.Columns["ParameterList_Id"]; } }
            internal DataColumn Function_IdColumn { get { return this.Columns["Function_Id"]; } }
        }
        public class ParameterDataTable : KeyedTable {
            public ParameterDataTable() : base("Parameter", "ParameterList", "Name", "Description", "Default", "Access", "ValueOff", "ValueMin", "ValueMax", "ModbusInt", "ModbusFix1", "ModbusFloat", "Datatype") { }
            internal DataColumn Parameter_IdColumn { get { return this.Columns["Parameter_Id"]; } }
            internal DataColumn ParameterList_IdColumn { get { return this.Columns["ParameterList_Id"]; } }
        }
        public class SignalListDataTable : KeyedTable {
            public SignalListDataTable() : base("SignalList", "Function") { }
            internal DataColumn SignalList_IdColumn { get { return this.Columns["SignalList_Id"]; } }
            internal DataColumn Function_IdColumn { get { return this.Columns["Function_Id"]; } }
        }
        public class SignalDataTable : KeyedTable {
            public SignalDataTable() : base("Signal", "SignalList", "Name", "Description", "Default", "Access", "ValueOff", "ValueMin", "ValueMax", "ModbusInt", "ModbusFix1", "ModbusFloat", "Datatype") { }
            internal DataColumn Signal_IdColumn { get { return this.Columns["Signal_Id"]; } }
            internal DataColumn SignalList_IdColumn { get { return this.Columns["SignalList_Id"]; } }
        }
        public class ChannelListDataTable : KeyedTable {
            public ChannelListDataTable() : base("ChannelList", "Device") { }
            internal DataColumn ChannelList_IdColumn { get { return this.Columns["ChannelList_Id"]; } }
            internal DataColumn Device_IdColumn { get { return this.Columns["Device_Id"]; } }
        }
        public class ChannelDataTable : KeyedTable {
            public ChannelDataTable() : base("Channel", "ChannelList", "Name") { }
            internal DataColumn Channel_IdColumn { get { return this.Columns["Channel_Id"]; } }
            internal DataColumn ChannelList_IdColumn { get { return this.Columns["ChannelList_Id"]; } }
        }
        public class FunctionListChDataTable : KeyedTable {
            public FunctionListChDataTable() : base("FunctionListCh", "Channel") { }
            internal DataColumn FunctionListCh_IdColumn { get { return this.Columns["FunctionListCh_Id"]; } }
            internal DataColumn Channel_IdColumn { get { return this.Columns["Channel_Id"]; } }
        }
        public class FunctionChDataTable : KeyedTable {
            public FunctionChDataTable() : base("FunctionCh", "FunctionListCh", "Name") { }
            internal DataColumn FunctionCh_IdColumn { get { return this.Columns["FunctionCh_Id"]; } }
            internal DataColumn FunctionListCh_IdColumn { get { return this.Columns["FunctionListCh_Id"]; } }
        }
        public class ConfigurationListChDataTable : KeyedTable {
            public ConfigurationListChDataTable() : base("ConfigurationListCh", "FunctionCh") { }
            internal DataColumn ConfigurationListCh_IdColumn { get { return this.Columns["ConfigurationListCh_Id"]; } }
            internal DataColumn FunctionCh_IdColumn { get { return this.Columns["FunctionCh_Id"]; } }
        }
        public class ConfigurationChDataTable : KeyedTable {
            public ConfigurationChDataTable() : base("ConfigurationCh", "ConfigurationListCh", "Name", "Description", "Default", "Access", "ValueOff", "ValueMin", "ValueMax", "ModbusInt", "ModbusFix1", "ModbusFloat", "Datatype") { }
            internal DataColumn ConfigurationCh_IdColumn { get { return this.Columns["ConfigurationCh_Id"]; } }
            internal DataColumn ConfigurationListCh_IdColumn { get { return this.Columns["ConfigurationListCh_Id"]; } }
        }
        public class ParameterListChDataTable : KeyedTable {
            public ParameterListChDataTable() : base("ParameterListCh", "FunctionCh") { }
            internal DataColumn ParameterListCh_IdColumn { get { return this.Columns["ParameterListCh_Id"]; } }
            internal DataColumn FunctionCh_IdColumn { get { return this.Columns["FunctionCh_Id"]; } }
        }
        public class ParameterChDataTable : KeyedTable {
            public ParameterChDataTable() : base("ParameterCh", "ParameterListCh", "Name", "Description", "Default", "Access", "ValueOff", "ValueMin", "ValueMax", "ModbusInt", "ModbusFix1", "ModbusFloat", "Datatype") { }
            internal DataColumn ParameterCh_IdColumn { get { return this.Columns["ParameterCh_Id"]; } }
            internal DataColumn ParameterListCh_IdColumn { get { return this.Columns["ParameterListCh_Id"]; } }
        }
        public class SignalListChDataTable : KeyedTable {
            public SignalListChDataTable() : base("SignalListCh", "FunctionCh") { }
            internal DataColumn SignalListCh_IdColumn { get { return this.Columns["SignalListCh_Id"]; } }
            internal DataColumn FunctionCh_IdColumn { get { return this.Columns["FunctionCh_Id"]; } }
        }
        public class SignalChDataTable : KeyedTable {
            public SignalChDataTable() : base("SignalCh", "SignalListCh", "Name", "Description", "Default", "Access", "ValueOff", "ValueMin", "ValueMax", "ModbusInt", "ModbusFix1", "ModbusFloat", "Datatype") { }
            internal DataColumn SignalCh_IdColumn { get { return this.Columns["SignalCh_Id"]; } }
            internal DataColumn SignalListCh_IdColumn { get { return this.Columns["SignalListCh_Id"]; } }
        }
    }
}
