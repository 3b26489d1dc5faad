namespace GardeRen.ConfigFiles {
    public partial class XMLSchemaRENNEDORModbus : global::System.Data.DataSet {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitClass() {
            this.DataSetName = "XMLSchemaRENNEDORModbus";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/XMLSchemaRENNEDORModbus.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableDeviceList = new DeviceListDataTable();
            base.Tables.Add(this.tableDeviceList);
            this.tableDevice = new DeviceDataTable();
            base.Tables.Add(this.tableDevice);
            this.tableFunctionList = new FunctionListDataTable();
            base.Tables.Add(this.tableFunctionList);
            this.tableFunction = new FunctionDataTable();
            base.Tables.Add(this.tableFunction);
            this.tableConfigurationList = new ConfigurationListDataTable();
            base.Tables.Add(this.tableConfigurationList);
            this.tableConfiguration = new ConfigurationDataTable();
            base.Tables.Add(this.tableConfiguration);
            this.tableParameterList = new ParameterListDataTable();
            base.Tables.Add(this.tableParameterList);
            this.tableParameter = new ParameterDataTable();
            base.Tables.Add(this.tableParameter);
            this.tableSignalList = new SignalListDataTable();
            base.Tables.Add(this.tableSignalList);
            this.tableSignal = new SignalDataTable();
            base.Tables.Add(this.tableSignal);
            this.tableChannelList = new ChannelListDataTable();
            base.Tables.Add(this.tableChannelList);
            this.tableChannel = new ChannelDataTable();
            base.Tables.Add(this.tableChannel);
            this.tableFunctionListCh = new FunctionListChDataTable();
            base.Tables.Add(this.tableFunctionListCh);
            this.tableFunctionCh = new FunctionChDataTable();
            base.Tables.Add(this.tableFunctionCh);
            this.tableConfigurationListCh = new ConfigurationListChDataTable();
            base.Tables.Add(this.tableConfigurationListCh);
            this.tableConfigurationCh = new ConfigurationChDataTable();
            base.Tables.Add(this.tableConfigurationCh);
            this.tableParameterListCh = new ParameterListChDataTable();
            base.Tables.Add(this.tableParameterListCh);
            this.tableParameterCh = new ParameterChDataTable();
            base.Tables.Add(this.tableParameterCh);
            this.tableSignalListCh = new SignalListChDataTable();
            base.Tables.Add(this.tableSignalListCh);
            this.tableSignalCh = new SignalChDataTable();
            base.Tables.Add(this.tableSignalCh);
            global::System.Data.ForeignKeyConstraint fkc;
            fkc = new global::System.Data.ForeignKeyConstraint("DeviceList_Device", new global::System.Data.DataColumn[] {
                        this.tableDeviceList.DeviceList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevice.DeviceList_IdColumn});
            this.tableDevice.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Device_FunctionList", new global::System.Data.DataColumn[] {
                        this.tableDevice.Device_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunctionList.Device_IdColumn});
            this.tableFunctionList.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FunctionList_Function", new global::System.Data.DataColumn[] {
                        this.tableFunctionList.FunctionList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunction.FunctionList_IdColumn});
            this.tableFunction.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Function_ConfigurationList", new global::System.Data.DataColumn[] {
                        this.tableFunction.Function_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfigurationList.Function_IdColumn});
            this.tableConfigurationList.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ConfigurationList_Configuration", new global::System.Data.DataColumn[] {
                        this.tableConfigurationList.ConfigurationList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfiguration.ConfigurationList_IdColumn});
            this.tableConfiguration.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Function_ParameterList", new global::System.Data.DataColumn[] {
                        this.tableFunction.Function_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameterList.Function_IdColumn});
            this.tableParameterList.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ParameterList_Parameter", new global::System.Data.DataColumn[] {
                        this.tableParameterList.ParameterList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameter.ParameterList_IdColumn});
            this.tableParameter.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Function_SignalList", new global::System.Data.DataColumn[] {
                        this.tableFunction.Function_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalList.Function_IdColumn});
            this.tableSignalList.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("SignalList_Signal", new global::System.Data.DataColumn[] {
                        this.tableSignalList.SignalList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignal.SignalList_IdColumn});
            this.tableSignal.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Device_ChannelList", new global::System.Data.DataColumn[] {
                        this.tableDevice.Device_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableChannelList.Device_IdColumn});
            this.tableChannelList.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ChannelList_Channel", new global::System.Data.DataColumn[] {
                        this.tableChannelList.ChannelList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableChannel.ChannelList_IdColumn});
            this.tableChannel.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Channel_FunctionListCh", new global::System.Data.DataColumn[] {
                        this.tableChannel.Channel_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunctionListCh.Channel_IdColumn});
            this.tableFunctionListCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FunctionListCh_FunctionCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionListCh.FunctionListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionListCh_IdColumn});
            this.tableFunctionCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FunctionCh_ConfigurationListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfigurationListCh.FunctionCh_IdColumn});
            this.tableConfigurationListCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ConfigurationListCh_ConfigurationCh", new global::System.Data.DataColumn[] {
                        this.tableConfigurationListCh.ConfigurationListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfigurationCh.ConfigurationListCh_IdColumn});
            this.tableConfigurationCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FunctionCh_ParameterListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameterListCh.FunctionCh_IdColumn});
            this.tableParameterListCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ParameterListCh_ParameterCh", new global::System.Data.DataColumn[] {
                        this.tableParameterListCh.ParameterListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameterCh.ParameterListCh_IdColumn});
            this.tableParameterCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FunctionCh_SignalListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.FunctionCh_IdColumn});
            this.tableSignalListCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("SignalListCh_SignalCh", new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.SignalListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalCh.SignalListCh_IdColumn});
            this.tableSignalCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            this.relationDeviceList_Device = new global::System.Data.DataRelation("DeviceList_Device", new global::System.Data.DataColumn[] {
                        this.tableDeviceList.DeviceList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevice.DeviceList_IdColumn}, false);
            this.relationDeviceList_Device.Nested = true;
            this.Relations.Add(this.relationDeviceList_Device);
            this.relationDevice_FunctionList = new global::System.Data.DataRelation("Device_FunctionList", new global::System.Data.DataColumn[] {
                        this.tableDevice.Device_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunctionList.Device_IdColumn}, false);
            this.relationDevice_FunctionList.Nested = true;
            this.Relations.Add(this.relationDevice_FunctionList);
            this.relationFunctionList_Function = new global::System.Data.DataRelation("FunctionList_Function", new global::System.Data.DataColumn[] {
                        this.tableFunctionList.FunctionList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunction.FunctionList_IdColumn}, false);
            this.relationFunctionList_Function.Nested = true;
            this.Relations.Add(this.relationFunctionList_Function);
            this.relationFunction_ConfigurationList = new global::System.Data.DataRelation("Function_ConfigurationList", new global::System.Data.DataColumn[] {
                        this.tableFunction.Function_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfigurationList.Function_IdColumn}, false);
            this.relationFunction_ConfigurationList.Nested = true;
            this.Relations.Add(this.relationFunction_ConfigurationList);
            this.relationConfigurationList_Configuration = new global::System.Data.DataRelation("ConfigurationList_Configuration", new global::System.Data.DataColumn[] {
                        this.tableConfigurationList.ConfigurationList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfiguration.ConfigurationList_IdColumn}, false);
            this.relationConfigurationList_Configuration.Nested = true;
            this.Relations.Add(this.relationConfigurationList_Configuration);
            this.relationFunction_ParameterList = new global::System.Data.DataRelation("Function_ParameterList", new global::System.Data.DataColumn[] {
                        this.tableFunction.Function_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameterList.Function_IdColumn}, false);
            this.relationFunction_ParameterList.Nested = true;
            this.Relations.Add(this.relationFunction_ParameterList);
            this.relationParameterList_Parameter = new global::System.Data.DataRelation("ParameterList_Parameter", new global::System.Data.DataColumn[] {
                        this.tableParameterList.ParameterList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameter.ParameterList_IdColumn}, false);
            this.relationParameterList_Parameter.Nested = true;
            this.Relations.Add(this.relationParameterList_Parameter);
            this.relationFunction_SignalList = new global::System.Data.DataRelation("Function_SignalList", new global::System.Data.DataColumn[] {
                        this.tableFunction.Function_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalList.Function_IdColumn}, false);
            this.relationFunction_SignalList.Nested = true;
            this.Relations.Add(this.relationFunction_SignalList);
            this.relationSignalList_Signal = new global::System.Data.DataRelation("SignalList_Signal", new global::System.Data.DataColumn[] {
                        this.tableSignalList.SignalList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignal.SignalList_IdColumn}, false);
            this.relationSignalList_Signal.Nested = true;
            this.Relations.Add(this.relationSignalList_Signal);
            this.relationDevice_ChannelList = new global::System.Data.DataRelation("Device_ChannelList", new global::System.Data.DataColumn[] {
                        this.tableDevice.Device_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableChannelList.Device_IdColumn}, false);
            this.relationDevice_ChannelList.Nested = true;
            this.Relations.Add(this.relationDevice_ChannelList);
            this.relationChannelList_Channel = new global::System.Data.DataRelation("ChannelList_Channel", new global::System.Data.DataColumn[] {
                        this.tableChannelList.ChannelList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableChannel.ChannelList_IdColumn}, false);
            this.relationChannelList_Channel.Nested = true;
            this.Relations.Add(this.relationChannelList_Channel);
            this.relationChannel_FunctionListCh = new global::System.Data.DataRelation("Channel_FunctionListCh", new global::System.Data.DataColumn[] {
                        this.tableChannel.Channel_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunctionListCh.Channel_IdColumn}, false);
            this.relationChannel_FunctionListCh.Nested = true;
            this.Relations.Add(this.relationChannel_FunctionListCh);
            this.relationFunctionListCh_FunctionCh = new global::System.Data.DataRelation("FunctionListCh_FunctionCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionListCh.FunctionListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionListCh_IdColumn}, false);
            this.relationFunctionListCh_FunctionCh.Nested = true;
            this.Relations.Add(this.relationFunctionListCh_FunctionCh);
            this.relationFunctionCh_ConfigurationListCh = new global::System.Data.DataRelation("FunctionCh_ConfigurationListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfigurationListCh.FunctionCh_IdColumn}, false);
            this.relationFunctionCh_ConfigurationListCh.Nested = true;
            this.Relations.Add(this.relationFunctionCh_ConfigurationListCh);
            this.relationConfigurationListCh_ConfigurationCh = new global::System.Data.DataRelation("ConfigurationListCh_ConfigurationCh", new global::System.Data.DataColumn[] {
                        this.tableConfigurationListCh.ConfigurationListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableConfigurationCh.ConfigurationListCh_IdColumn}, false);
            this.relationConfigurationListCh_ConfigurationCh.Nested = true;
            this.Relations.Add(this.relationConfigurationListCh_ConfigurationCh);
            this.relationFunctionCh_ParameterListCh = new global::System.Data.DataRelation("FunctionCh_ParameterListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameterListCh.FunctionCh_IdColumn}, false);
            this.relationFunctionCh_ParameterListCh.Nested = true;
            this.Relations.Add(this.relationFunctionCh_ParameterListCh);
            this.relationParameterListCh_ParameterCh = new global::System.Data.DataRelation("ParameterListCh_ParameterCh", new global::System.Data.DataColumn[] {
                        this.tableParameterListCh.ParameterListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameterCh.ParameterListCh_IdColumn}, false);
            this.relationParameterListCh_ParameterCh.Nested = true;
            this.Relations.Add(this.relationParameterListCh_ParameterCh);
            this.relationFunctionCh_SignalListCh = new global::System.Data.DataRelation("FunctionCh_SignalListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.FunctionCh_IdColumn}, false);
            this.relationFunctionCh_SignalListCh.Nested = true;
            this.Relations.Add(this.relationFunctionCh_SignalListCh);
            this.relationSignalListCh_SignalCh = new global::System.Data.DataRelation("SignalListCh_SignalCh", new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.SignalListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalCh.SignalListCh_IdColumn}, false);
            this.relationSignalListCh_SignalCh.Nested = true;
            this.Relations.Add(this.relationSignalListCh_SignalCh);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeDeviceList() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeDevice() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeFunctionList() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeFunction() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeConfigurationList() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeConfiguration() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeParameterList() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeParameter() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeSignalList() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeSignal() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeChannelList() {
            return false;
        }
    }
}
