#pragma warning disable 1591

namespace GardeRen.ConfigFiles {
    
    
    public partial class XMLSchemaRENNEDORModbus : global::System.Data.DataSet {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void InitVars(bool initTable) {
            this.tableDeviceList = ((DeviceListDataTable)(base.Tables["DeviceList"]));
            if ((initTable == true)) {
                if ((this.tableDeviceList != null)) {
                    this.tableDeviceList.InitVars();
                }
            }
            this.tableDevice = ((DeviceDataTable)(base.Tables["Device"]));
            if ((initTable == true)) {
                if ((this.tableDevice != null)) {
                    this.tableDevice.InitVars();
                }
            }
            this.tableFunctionList = ((FunctionListDataTable)(base.Tables["FunctionList"]));
            if ((initTable == true)) {
                if ((this.tableFunctionList != null)) {
                    this.tableFunctionList.InitVars();
                }
            }
            this.tableFunction = ((FunctionDataTable)(base.Tables["Function"]));
            if ((initTable == true)) {
                if ((this.tableFunction != null)) {
                    this.tableFunction.InitVars();
                }
            }
            this.tableConfigurationList = ((ConfigurationListDataTable)(base.Tables["ConfigurationList"]));
            if ((initTable == true)) {
                if ((this.tableConfigurationList != null)) {
                    this.tableConfigurationList.InitVars();
                }
            }
            this.tableConfiguration = ((ConfigurationDataTable)(base.Tables["Configuration"]));
            if ((initTable == true)) {
                if ((this.tableConfiguration != null)) {
                    this.tableConfiguration.InitVars();
                }
            }
            this.tableParameterList = ((ParameterListDataTable)(base.Tables["ParameterList"]));
            if ((initTable == true)) {
                if ((this.tableParameterList != null)) {
                    this.tableParameterList.InitVars();
                }
            }
            this.tableParameter = ((ParameterDataTable)(base.Tables["Parameter"]));
            if ((initTable == true)) {
                if ((this.tableParameter != null)) {
                    this.tableParameter.InitVars();
                }
            }
            this.tableSignalList = ((SignalListDataTable)(base.Tables["SignalList"]));
            if ((initTable == true)) {
                if ((this.tableSignalList != null)) {
                    this.tableSignalList.InitVars();
                }
            }
            this.tableSignal = ((SignalDataTable)(base.Tables["Signal"]));
            if ((initTable == true)) {
                if ((this.tableSignal != null)) {
                    this.tableSignal.InitVars();
                }
            }
            this.tableChannelList = ((ChannelListDataTable)(base.Tables["ChannelList"]));
            if ((initTable == true)) {
                if ((this.tableChannelList != null)) {
                    this.tableChannelList.InitVars();
                }
            }
            this.tableChannel = ((ChannelDataTable)(base.Tables["Channel"]));
            if ((initTable == true)) {
                if ((this.tableChannel != null)) {
                    this.tableChannel.InitVars();
                }
            }
            this.tableFunctionListCh = ((FunctionListChDataTable)(base.Tables["FunctionListCh"]));
            if ((initTable == true)) {
                if ((this.tableFunctionListCh != null)) {
                    this.tableFunctionListCh.InitVars();
                }
            }
            this.tableFunctionCh = ((FunctionChDataTable)(base.Tables["FunctionCh"]));
            if ((initTable == true)) {
                if ((this.tableFunctionCh != null)) {
                    this.tableFunctionCh.InitVars();
                }
            }
            this.tableConfigurationListCh = ((ConfigurationListChDataTable)(base.Tables["ConfigurationListCh"]));
            if ((initTable == true)) {
                if ((this.tableConfigurationListCh != null)) {
                    this.tableConfigurationListCh.InitVars();
                }
            }
            this.tableConfigurationCh = ((ConfigurationChDataTable)(base.Tables["ConfigurationCh"]));
            if ((initTable == true)) {
                if ((this.tableConfigurationCh != null)) {
                    this.tableConfigurationCh.InitVars();
                }
            }
            this.tableParameterListCh = ((ParameterListChDataTable)(base.Tables["ParameterListCh"]));
            if ((initTable == true)) {
                if ((this.tableParameterListCh != null)) {
                    this.tableParameterListCh.InitVars();
                }
            }
            this.tableParameterCh = ((ParameterChDataTable)(base.Tables["ParameterCh"]));
            if ((initTable == true)) {
                if ((this.tableParameterCh != null)) {
                    this.tableParameterCh.InitVars();
                }
            }
            this.tableSignalListCh = ((SignalListChDataTable)(base.Tables["SignalListCh"]));
            if ((initTable == true)) {
                if ((this.tableSignalListCh != null)) {
                    this.tableSignalListCh.InitVars();
                }
            }
            this.tableSignalCh = ((SignalChDataTable)(base.Tables["SignalCh"]));
            if ((initTable == true)) {
                if ((this.tableSignalCh != null)) {
                    this.tableSignalCh.InitVars();
                }
            }
            this.relationDeviceList_Device = base.Relations["DeviceList_Device"];
            this.relationDevice_FunctionList = base.Relations["Device_FunctionList"];
            this.relationFunctionList_Function = base.Relations["FunctionList_Function"];
            this.relationFunction_ConfigurationList = base.Relations["Function_ConfigurationList"];
            this.relationConfigurationList_Configuration = base.Relations["ConfigurationList_Configuration"];
            this.relationFunction_ParameterList = base.Relations["Function_ParameterList"];
            this.relationParameterList_Parameter = base.Relations["ParameterList_Parameter"];
            this.relationFunction_SignalList = base.Relations["Function_SignalList"];
            this.relationSignalList_Signal = base.Relations["SignalList_Signal"];
            this.relationDevice_ChannelList = base.Relations["Device_ChannelList"];
            this.relationChannelList_Channel = base.Relations["ChannelList_Channel"];
            this.relationChannel_FunctionListCh = base.Relations["Channel_FunctionListCh"];
            this.relationFunctionListCh_FunctionCh = base.Relations["FunctionListCh_FunctionCh"];
            this.relationFunctionCh_ConfigurationListCh = base.Relations["FunctionCh_ConfigurationListCh"];
            this.relationConfigurationListCh_ConfigurationCh = base.Relations["ConfigurationListCh_ConfigurationCh"];
            this.relationFunctionCh_ParameterListCh = base.Relations["FunctionCh_ParameterListCh"];
            this.relationParameterListCh_ParameterCh = base.Relations["ParameterListCh_ParameterCh"];
            this.relationFunctionCh_SignalListCh = base.Relations["FunctionCh_SignalListCh"];
            this.relationSignalListCh_SignalCh = base.Relations["SignalListCh_SignalCh"];
        }
    }
}

#pragma warning restore 1591
