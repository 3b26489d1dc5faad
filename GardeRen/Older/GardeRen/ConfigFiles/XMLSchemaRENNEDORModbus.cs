/*
 * Builds a typed ADO.NET DataSet of twenty tables that holds Modbus device configuration read from
 * and written to XML. InitClass creates each table, then links each parent table to its children
 * twice: first with a foreign key constraint on an Id column, then with a nested DataRelation over
 * the same columns. The resulting tree runs from DeviceList to Device, which branches into a
 * function tree (FunctionList, Function, and Function's Configuration, Parameter and Signal lists)
 * and a channel tree whose Channel rows carry a parallel "Ch" copy of that function tree. The
 * ShouldSerialize methods each return false, so no table property is persisted on its own.
 */
#pragma warning disable 1591

namespace GardeRen.ConfigFiles {
    
    
    public partial class XMLSchemaRENNEDORModbus : global::System.Data.DataSet {

        /// <summary>
        /// InitClass must run before the table and relation fields are read, because every field
        /// used below is assigned here. Its order matters: all twenty tables are created and added
        /// first, the foreign keys second, and the relations last. Each constraint and relation
        /// reads column properties from the table fields, so it cannot be built before both of its
        /// tables exist. Because the constraints are added before the relations, each relation can
        /// be built with createConstraints set to false.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void InitClass() {
            // DataSetName becomes the name of the root element when the set is written as XML, and
            // it is the name checked against the root element when XML is read back in.
            this.DataSetName = "XMLSchemaRENNEDORModbus";
            // An empty Prefix makes WriteXml emit elements without a namespace prefix, so they
            // fall into the default namespace set on the next line.
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/XMLSchemaRENNEDORModbus.xsd";
            // With EnforceConstraints on, the unique and foreign key constraints built below are
            // checked when rows change. Adding a child row whose parent Id matches no parent row
            // raises an exception instead of leaving an orphan.
            this.EnforceConstraints = true;
            // IncludeSchema makes serialization of the DataSet carry the full schema with the
            // data. A receiver can therefore rebuild all twenty tables and their links without
            // knowing the typed class.
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            // The tables are added in parent-before-child order, DeviceList first, so that every
            // parent table is already in the collection when its child is created.
            this.tableDeviceList = new DeviceListDataTable();
            base.Tables.Add(this.tableDeviceList);
            // Device is the hub of the model: both FunctionList and ChannelList point back to it
            // through Device_Id.
            this.tableDevice = new DeviceDataTable();
            base.Tables.Add(this.tableDevice);
            // FunctionList through Signal form the device-level function tree. Function has three
            // child lists, for configurations, parameters and signals.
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
            // ChannelList and Channel hang from Device, beside FunctionList. Every table from here
            // down to SignalCh has the "Ch" suffix and repeats the device-level function tree
            // beneath a single Channel.
            this.tableChannelList = new ChannelListDataTable();
            base.Tables.Add(this.tableChannelList);
            this.tableChannel = new ChannelDataTable();
            base.Tables.Add(this.tableChannel);
            // FunctionListCh links to Channel through Channel_Id and not to Device. Channel
            // functions are therefore kept apart from device functions even though their shapes
            // match.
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
            // SignalCh is the last table added. Every table must be in the collection before the
            // constraints below, because constraints and relations may only join tables that
            // belong to the same DataSet.
            this.tableSignalCh = new SignalChDataTable();
            base.Tables.Add(this.tableSignalCh);
            // One variable is reused for all nineteen foreign keys. Each key is added to its child
            // table's Constraints before its rules are set, and the rules stay in force because
            // the same object is changed afterwards.
            global::System.Data.ForeignKeyConstraint fkc;
            // Parent DeviceList_Id to child Device.DeviceList_Id. With EnforceConstraints on, a
            // Device row's DeviceList_Id must match an existing DeviceList row unless the value is
            // null.
            fkc = new global::System.Data.ForeignKeyConstraint("DeviceList_Device", new global::System.Data.DataColumn[] {
                        this.tableDeviceList.DeviceList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevice.DeviceList_IdColumn});
            // The constraint belongs to the child table, Device here, and each later key is
            // likewise added to its child's Constraints collection.
            this.tableDevice.Constraints.Add(fkc);
            // With AcceptRejectRule.None, calling AcceptChanges or RejectChanges on a parent row
            // does not spread to its child rows. Each row's changes must be accepted or rejected
            // through its own table or through the DataSet.
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            // Cascade delete means removing one DeviceList row deletes its Device rows, which in
            // turn cascade through every key below. For example, deleting a Device removes its
            // FunctionList and ChannelList rows, then their Function and Channel rows, and so on
            // down to Signal and SignalCh.
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            // Cascade update means changing a parent Id value rewrites the matching child column.
            // For example, changing a Device row's Device_Id from 1 to 5 changes Device_Id from 1
            // to 5 in its FunctionList and ChannelList rows, so the children stay attached.
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            // Device is the parent of two keys: this one, to FunctionList, and the later
            // Device_ChannelList. Both use Device_Id, so one Device row owns both its function
            // list and its channel list.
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
            // Function_Id is the parent column of three keys, to ConfigurationList, ParameterList
            // and SignalList. Deleting one Function row cascades into all three branches.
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
            // Same pattern as the configuration branch: the list table keys to Function_Id, and
            // the item table below keys to the list's own Id.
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
            // The third branch under Function. Signal rows sit two levels below Function, reached
            // through the SignalList_Id of their SignalList row.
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
            // This key starts the channel tree. It also uses Device_Id, so the same Device row is
            // the cascade root for both trees.
            fkc = new global::System.Data.ForeignKeyConstraint("Device_ChannelList", new global::System.Data.DataColumn[] {
                        this.tableDevice.Device_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableChannelList.Device_IdColumn});
            this.tableChannelList.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            // Channel rows belong to one ChannelList through ChannelList_Id, and their own
            // Channel_Id is the parent column for FunctionListCh.
            fkc = new global::System.Data.ForeignKeyConstraint("ChannelList_Channel", new global::System.Data.DataColumn[] {
                        this.tableChannelList.ChannelList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableChannel.ChannelList_IdColumn});
            this.tableChannel.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            // Join point between the channel tree and its function copy. Deleting a Channel row
            // removes all FunctionCh rows beneath it and everything under those.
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
            // FunctionCh_Id plays the same role as Function_Id above: it is the parent column for
            // the ConfigurationListCh, ParameterListCh and SignalListCh keys.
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
            // Second branch under FunctionCh, matching Function_ParameterList on the device side.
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
            // Third branch under FunctionCh, matching Function_SignalList.
            fkc = new global::System.Data.ForeignKeyConstraint("FunctionCh_SignalListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.FunctionCh_IdColumn});
            this.tableSignalListCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            // The last foreign key. After it, each of the nineteen child tables has exactly one
            // incoming key, so every non-root row has exactly one parent.
            fkc = new global::System.Data.ForeignKeyConstraint("SignalListCh_SignalCh", new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.SignalListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalCh.SignalListCh_IdColumn});
            this.tableSignalCh.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            // Each relation reuses the same name and column pair as its foreign key. Passing false
            // as the last argument stops the relation from creating a second constraint, and
            // GetChildRows and GetParentRow then follow the existing link.
            this.relationDeviceList_Device = new global::System.Data.DataRelation("DeviceList_Device", new global::System.Data.DataColumn[] {
                        this.tableDeviceList.DeviceList_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevice.DeviceList_IdColumn}, false);
            // Nested makes WriteXml place each Device element inside its DeviceList element rather
            // than as a sibling at the root, and it lets ReadXml fill DeviceList_Id from the
            // enclosing element. Every relation here is nested, and each child table has exactly
            // one nested parent, so the XML forms a single tree.
            this.relationDeviceList_Device.Nested = true;
            // Relations are added to the DataSet-level collection after their fields are assigned,
            // so the typed relation fields and the collection refer to the same objects.
            this.Relations.Add(this.relationDeviceList_Device);
            // Nesting under Device places FunctionList inside the Device element; ChannelList is
            // also nested under Device further below.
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
            // Function gets three nested children, so a Function element holds its
            // ConfigurationList, ParameterList and SignalList elements.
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
            // Nested under Function beside ConfigurationList, so parameter lists are written
            // inside their Function element.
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
            // Nested under Function as well; Signal elements then nest inside SignalList through
            // the next relation.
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
            // Second nested child of Device. A Device element therefore holds both FunctionList
            // and ChannelList elements.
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
            // Nests the channel function tree inside each Channel element, so channel functions
            // are written under their channel and not at device level.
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
            // FunctionCh also gets three nested children, matching Function on the device side.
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
            // Parameter branch of the channel function tree, nested in FunctionCh.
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
            // Signal branch of the channel function tree, nested in FunctionCh.
            this.relationFunctionCh_SignalListCh = new global::System.Data.DataRelation("FunctionCh_SignalListCh", new global::System.Data.DataColumn[] {
                        this.tableFunctionCh.FunctionCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.FunctionCh_IdColumn}, false);
            this.relationFunctionCh_SignalListCh.Nested = true;
            this.Relations.Add(this.relationFunctionCh_SignalListCh);
            // Last of the nineteen relations, one for each foreign key above. If a table is added,
            // it needs both a matching key and a relation to appear in the nested XML and the
            // cascades.
            this.relationSignalListCh_SignalCh = new global::System.Data.DataRelation("SignalListCh_SignalCh", new global::System.Data.DataColumn[] {
                        this.tableSignalListCh.SignalListCh_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSignalCh.SignalListCh_IdColumn}, false);
            this.relationSignalListCh_SignalCh.Nested = true;
            this.Relations.Add(this.relationSignalListCh_SignalCh);
        }
        
        /// <summary>
        /// Returns false so that property serialization never writes the DeviceList table on its
        /// own. The table is stored only as part of the whole DataSet and its schema.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeDeviceList() {
            // The constant false leaves no condition under which this table is persisted
            // separately; the same holds for each ShouldSerialize method below.
            return false;
        }
        
        /// <summary>
        /// Same rule for the Device table: it is reached through the DataSet and never serialized
        /// as a standalone property.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeDevice() {
            return false;
        }
        
        /// <summary>
        /// Same rule for FunctionList.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeFunctionList() {
            return false;
        }
        
        /// <summary>
        /// Same rule for Function, whose rows persist only inside the DataSet's nested XML.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeFunction() {
            return false;
        }
        
        /// <summary>
        /// Same rule for ConfigurationList.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeConfigurationList() {
            return false;
        }
        
        /// <summary>
        /// Same rule for Configuration.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeConfiguration() {
            return false;
        }
        
        /// <summary>
        /// Same rule for ParameterList.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeParameterList() {
            return false;
        }
        
        /// <summary>
        /// Same rule for Parameter.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeParameter() {
            return false;
        }
        
        /// <summary>
        /// Same rule for SignalList.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeSignalList() {
            return false;
        }
        
        /// <summary>
        /// Same rule for Signal, the deepest table of the device function tree.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeSignal() {
            return false;
        }
        
        /// <summary>
        /// Same rule for ChannelList, the root of the channel tree under Device.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeChannelList() {
            return false;
        }
    }
}

#pragma warning restore 1591
