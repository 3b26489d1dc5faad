namespace GALMEVIA
{
  partial class SelectHisItemsForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

  
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.leftPanel = new System.Windows.Forms.Panel();
        this.itemTV = new System.Windows.Forms.TreeView();
        this.PopUpMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.PickMI = new System.Windows.Forms.ToolStripMenuItem();
        this.PickChildrenMI = new System.Windows.Forms.ToolStripMenuItem();
        this.splitter1 = new System.Windows.Forms.Splitter();
        this.listboxPanel = new System.Windows.Forms.Panel();
        this.listBoxGroup2Items = new System.Windows.Forms.ListBox();
        this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.LoadFromFileMI = new System.Windows.Forms.ToolStripMenuItem();
        this.SaveToFileMI = new System.Windows.Forms.ToolStripMenuItem();
        this.splitter2 = new System.Windows.Forms.Splitter();
        this.listBoxGroup1Items = new System.Windows.Forms.ListBox();
        this.label1 = new System.Windows.Forms.Label();
        this.splitter3 = new System.Windows.Forms.Splitter();
        this.rightPanel = new System.Windows.Forms.Panel();
        this.groupBox5 = new System.Windows.Forms.GroupBox();
        this.xItem = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.ReductionGB = new System.Windows.Forms.GroupBox();
        this.groupBox4 = new System.Windows.Forms.GroupBox();
        this.Sum2RB = new System.Windows.Forms.RadioButton();
        this.Average2RB = new System.Windows.Forms.RadioButton();
        this.Sum1RB = new System.Windows.Forms.RadioButton();
        this.MaximumRB = new System.Windows.Forms.RadioButton();
        this.MinimumRB = new System.Windows.Forms.RadioButton();
        this.Average1RB = new System.Windows.Forms.RadioButton();
        this.label5 = new System.Windows.Forms.Label();
        this.ReductionCB = new System.Windows.Forms.ComboBox();
        this.groupBox3 = new System.Windows.Forms.GroupBox();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.buttonOK = new System.Windows.Forms.Button();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.inputModeRB3 = new System.Windows.Forms.RadioButton();
        this.inputModeRB2 = new System.Windows.Forms.RadioButton();
        this.inputModeRB1 = new System.Windows.Forms.RadioButton();
        this.maskedTextBoxEnd = new System.Windows.Forms.MaskedTextBox();
        this.label3 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.maskedTextBoxStart = new System.Windows.Forms.MaskedTextBox();
        this.label4 = new System.Windows.Forms.Label();
        this.timeComboBox = new System.Windows.Forms.ComboBox();
        this.radioButtonScale2 = new System.Windows.Forms.RadioButton();
        this.radioButtonScale1 = new System.Windows.Forms.RadioButton();
        this.label6 = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.leftPanel.SuspendLayout();
        this.PopUpMenu.SuspendLayout();
        this.listboxPanel.SuspendLayout();
        this.contextMenuStrip1.SuspendLayout();
        this.rightPanel.SuspendLayout();
        this.groupBox5.SuspendLayout();
        this.ReductionGB.SuspendLayout();
        this.groupBox4.SuspendLayout();
        this.groupBox3.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.groupBox1.SuspendLayout();
        this.SuspendLayout();
        // 
        // leftPanel
        // 
        this.leftPanel.AutoScroll = true;
        this.leftPanel.Controls.Add(this.itemTV);
        this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
        this.leftPanel.Location = new System.Drawing.Point(0, 0);
        this.leftPanel.Name = "leftPanel";
        this.leftPanel.Size = new System.Drawing.Size(352, 657);
        this.leftPanel.TabIndex = 12;
        // 
        // itemTV
        // 
        this.itemTV.ContextMenuStrip = this.PopUpMenu;
        this.itemTV.Dock = System.Windows.Forms.DockStyle.Fill;
        this.itemTV.Location = new System.Drawing.Point(0, 0);
        this.itemTV.Name = "itemTV";
        this.itemTV.Size = new System.Drawing.Size(352, 657);
        this.itemTV.TabIndex = 1;
        this.itemTV.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.itemTV_BeforeExpand);
        this.itemTV.DoubleClick += new System.EventHandler(this.itemTV_DoubleClick);
        // 
        // PopUpMenu
        // 
        this.PopUpMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PickMI,
            this.PickChildrenMI});
        this.PopUpMenu.Name = "PopUpMenu";
        this.PopUpMenu.Size = new System.Drawing.Size(157, 48);
        // 
        // PickMI
        // 
        this.PickMI.Name = "PickMI";
        this.PickMI.Size = new System.Drawing.Size(156, 22);
        this.PickMI.Text = "Select";
        this.PickMI.Click += new System.EventHandler(this.PickMI_Click);
        // 
        // PickChildrenMI
        // 
        this.PickChildrenMI.Name = "PickChildrenMI";
        this.PickChildrenMI.Size = new System.Drawing.Size(156, 22);
        this.PickChildrenMI.Text = "Select Children";
        this.PickChildrenMI.Click += new System.EventHandler(this.PickChildrenMI_Click);
        // 
        // splitter1
        // 
        this.splitter1.Location = new System.Drawing.Point(352, 0);
        this.splitter1.Name = "splitter1";
        this.splitter1.Size = new System.Drawing.Size(17, 657);
        this.splitter1.TabIndex = 13;
        this.splitter1.TabStop = false;
        // 
        // listboxPanel
        // 
        this.listboxPanel.Controls.Add(this.listBoxGroup2Items);
        this.listboxPanel.Controls.Add(this.splitter2);
        this.listboxPanel.Controls.Add(this.listBoxGroup1Items);
        this.listboxPanel.Controls.Add(this.label1);
        this.listboxPanel.Dock = System.Windows.Forms.DockStyle.Left;
        this.listboxPanel.Location = new System.Drawing.Point(369, 0);
        this.listboxPanel.Name = "listboxPanel";
        this.listboxPanel.Size = new System.Drawing.Size(320, 657);
        this.listboxPanel.TabIndex = 14;
        // 
        // listBoxGroup2Items
        // 
        this.listBoxGroup2Items.ContextMenuStrip = this.contextMenuStrip1;
        this.listBoxGroup2Items.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listBoxGroup2Items.HorizontalScrollbar = true;
        this.listBoxGroup2Items.Location = new System.Drawing.Point(0, 351);
        this.listBoxGroup2Items.Name = "listBoxGroup2Items";
        this.listBoxGroup2Items.Size = new System.Drawing.Size(320, 303);
        this.listBoxGroup2Items.TabIndex = 9;
        this.listBoxGroup2Items.DoubleClick += new System.EventHandler(this.listBoxGroup2Items_DoubleClick);
        // 
        // contextMenuStrip1
        // 
        this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LoadFromFileMI,
            this.SaveToFileMI});
        this.contextMenuStrip1.Name = "contextMenuStrip1";
        this.contextMenuStrip1.Size = new System.Drawing.Size(155, 48);
        // 
        // LoadFromFileMI
        // 
        this.LoadFromFileMI.Name = "LoadFromFileMI";
        this.LoadFromFileMI.Size = new System.Drawing.Size(154, 22);
        this.LoadFromFileMI.Text = "Load From File";
        this.LoadFromFileMI.Click += new System.EventHandler(this.loadFromFileToolStripMenuItem_Click);
        // 
        // SaveToFileMI
        // 
        this.SaveToFileMI.Name = "SaveToFileMI";
        this.SaveToFileMI.Size = new System.Drawing.Size(154, 22);
        this.SaveToFileMI.Text = "Save to File";
        this.SaveToFileMI.Click += new System.EventHandler(this.SaveToFileMI_Click);
        // 
        // splitter2
        // 
        this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
        this.splitter2.Location = new System.Drawing.Point(0, 327);
        this.splitter2.Name = "splitter2";
        this.splitter2.Size = new System.Drawing.Size(320, 24);
        this.splitter2.TabIndex = 8;
        this.splitter2.TabStop = false;
        // 
        // listBoxGroup1Items
        // 
        this.listBoxGroup1Items.ContextMenuStrip = this.contextMenuStrip1;
        this.listBoxGroup1Items.Dock = System.Windows.Forms.DockStyle.Top;
        this.listBoxGroup1Items.HorizontalScrollbar = true;
        this.listBoxGroup1Items.Location = new System.Drawing.Point(0, 24);
        this.listBoxGroup1Items.Name = "listBoxGroup1Items";
        this.listBoxGroup1Items.Size = new System.Drawing.Size(320, 303);
        this.listBoxGroup1Items.TabIndex = 5;
        this.listBoxGroup1Items.SelectedIndexChanged += new System.EventHandler(this.listBoxGroup1Items_SelectedIndexChanged);
        this.listBoxGroup1Items.DoubleClick += new System.EventHandler(this.listBoxGroup1Items_DoubleClick);
        // 
        // label1
        // 
        this.label1.Dock = System.Windows.Forms.DockStyle.Top;
        this.label1.Location = new System.Drawing.Point(0, 0);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(320, 24);
        this.label1.TabIndex = 0;
        this.label1.Tag = "Res=LBL_SELITEMS";
        this.label1.Text = "Ausgewählte Items";
        // 
        // splitter3
        // 
        this.splitter3.Location = new System.Drawing.Point(689, 0);
        this.splitter3.Name = "splitter3";
        this.splitter3.Size = new System.Drawing.Size(16, 657);
        this.splitter3.TabIndex = 15;
        this.splitter3.TabStop = false;
        // 
        // rightPanel
        // 
        this.rightPanel.Controls.Add(this.groupBox5);
        this.rightPanel.Controls.Add(this.ReductionGB);
        this.rightPanel.Controls.Add(this.groupBox3);
        this.rightPanel.Controls.Add(this.groupBox2);
        this.rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.rightPanel.Location = new System.Drawing.Point(705, 0);
        this.rightPanel.Name = "rightPanel";
        this.rightPanel.Size = new System.Drawing.Size(247, 657);
        this.rightPanel.TabIndex = 16;
        // 
        // groupBox5
        // 
        this.groupBox5.Controls.Add(this.xItem);
        this.groupBox5.Controls.Add(this.label7);
        this.groupBox5.Dock = System.Windows.Forms.DockStyle.Top;
        this.groupBox5.Location = new System.Drawing.Point(0, 513);
        this.groupBox5.Name = "groupBox5";
        this.groupBox5.Size = new System.Drawing.Size(247, 91);
        this.groupBox5.TabIndex = 10;
        this.groupBox5.TabStop = false;
        this.groupBox5.Tag = "Res=LBL_OPTIONS";
        this.groupBox5.Text = "Optionen";
        this.groupBox5.Visible = false;
        // 
        // xItem
        // 
        this.xItem.BackColor = System.Drawing.Color.White;
        this.xItem.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.xItem.Location = new System.Drawing.Point(6, 41);
        this.xItem.Name = "xItem";
        this.xItem.Size = new System.Drawing.Size(230, 24);
        this.xItem.TabIndex = 4;
        this.xItem.Tag = "";
        // 
        // label7
        // 
        this.label7.Location = new System.Drawing.Point(68, 16);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(104, 16);
        this.label7.TabIndex = 3;
        this.label7.Tag = "Res=LBL_ITEMXAXIS";
        this.label7.Text = "Item X-Achse";
        // 
        // ReductionGB
        // 
        this.ReductionGB.Controls.Add(this.groupBox4);
        this.ReductionGB.Controls.Add(this.label5);
        this.ReductionGB.Controls.Add(this.ReductionCB);
        this.ReductionGB.Dock = System.Windows.Forms.DockStyle.Top;
        this.ReductionGB.Location = new System.Drawing.Point(0, 288);
        this.ReductionGB.Name = "ReductionGB";
        this.ReductionGB.Size = new System.Drawing.Size(247, 225);
        this.ReductionGB.TabIndex = 9;
        this.ReductionGB.TabStop = false;
        this.ReductionGB.Tag = "Res=LBL_REDUCTIONTYPE";
        this.ReductionGB.Text = "Datenreduktion";
        this.ReductionGB.Visible = false;
        // 
        // groupBox4
        // 
        this.groupBox4.Controls.Add(this.Sum2RB);
        this.groupBox4.Controls.Add(this.Average2RB);
        this.groupBox4.Controls.Add(this.Sum1RB);
        this.groupBox4.Controls.Add(this.MaximumRB);
        this.groupBox4.Controls.Add(this.MinimumRB);
        this.groupBox4.Controls.Add(this.Average1RB);
        this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.groupBox4.Location = new System.Drawing.Point(13, 57);
        this.groupBox4.Name = "groupBox4";
        this.groupBox4.Size = new System.Drawing.Size(222, 157);
        this.groupBox4.TabIndex = 30;
        this.groupBox4.TabStop = false;
        this.groupBox4.Tag = "Res=GRB_VALUETYPE";
        this.groupBox4.Text = "Messwert als:";
        // 
        // Sum2RB
        // 
        this.Sum2RB.AutoSize = true;
        this.Sum2RB.Location = new System.Drawing.Point(6, 134);
        this.Sum2RB.Name = "Sum2RB";
        this.Sum2RB.Size = new System.Drawing.Size(118, 17);
        this.Sum2RB.TabIndex = 5;
        this.Sum2RB.Tag = "Res=RB_TIMESUM";
        this.Sum2RB.Text = "Zeitliche Summe";
        this.Sum2RB.UseVisualStyleBackColor = true;
        this.Sum2RB.Click += new System.EventHandler(this.Sum2RB_Click);
        // 
        // Average2RB
        // 
        this.Average2RB.AutoSize = true;
        this.Average2RB.Location = new System.Drawing.Point(6, 111);
        this.Average2RB.Name = "Average2RB";
        this.Average2RB.Size = new System.Drawing.Size(137, 17);
        this.Average2RB.TabIndex = 4;
        this.Average2RB.Tag = "Res=RB_TIMAVERAGE";
        this.Average2RB.Text = "Zeitlicher Mittelwert";
        this.Average2RB.UseVisualStyleBackColor = true;
        this.Average2RB.Click += new System.EventHandler(this.Average2RB_Click);
        // 
        // Sum1RB
        // 
        this.Sum1RB.AutoSize = true;
        this.Sum1RB.Location = new System.Drawing.Point(6, 88);
        this.Sum1RB.Name = "Sum1RB";
        this.Sum1RB.Size = new System.Drawing.Size(108, 17);
        this.Sum1RB.TabIndex = 3;
        this.Sum1RB.Tag = "Res=RB_SUM";
        this.Sum1RB.Text = "Arithm. Summe";
        this.Sum1RB.UseVisualStyleBackColor = true;
        this.Sum1RB.Click += new System.EventHandler(this.Sum1RB_Click);
        // 
        // MaximumRB
        // 
        this.MaximumRB.AutoSize = true;
        this.MaximumRB.Location = new System.Drawing.Point(6, 65);
        this.MaximumRB.Name = "MaximumRB";
        this.MaximumRB.Size = new System.Drawing.Size(76, 17);
        this.MaximumRB.TabIndex = 2;
        this.MaximumRB.Tag = "Res=RB_MAXIMUM";
        this.MaximumRB.Text = "Maximum";
        this.MaximumRB.UseVisualStyleBackColor = true;
        this.MaximumRB.Click += new System.EventHandler(this.MaximumRB_Click);
        // 
        // MinimumRB
        // 
        this.MinimumRB.AutoSize = true;
        this.MinimumRB.Location = new System.Drawing.Point(6, 42);
        this.MinimumRB.Name = "MinimumRB";
        this.MinimumRB.Size = new System.Drawing.Size(73, 17);
        this.MinimumRB.TabIndex = 1;
        this.MinimumRB.Tag = "Res=RB_MINIMUM";
        this.MinimumRB.Text = "Minimum";
        this.MinimumRB.UseVisualStyleBackColor = true;
        this.MinimumRB.Click += new System.EventHandler(this.MinimumRB_Click);
        // 
        // Average1RB
        // 
        this.Average1RB.AutoSize = true;
        this.Average1RB.Checked = true;
        this.Average1RB.Location = new System.Drawing.Point(6, 19);
        this.Average1RB.Name = "Average1RB";
        this.Average1RB.Size = new System.Drawing.Size(164, 17);
        this.Average1RB.TabIndex = 0;
        this.Average1RB.TabStop = true;
        this.Average1RB.Tag = "Res=RB_AVERAGE";
        this.Average1RB.Text = "Arithmetischer Mittelwert";
        this.Average1RB.UseVisualStyleBackColor = true;
        this.Average1RB.Click += new System.EventHandler(this.Average1RB_Click);
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Enabled = false;
        this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label5.Location = new System.Drawing.Point(6, 29);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(131, 13);
        this.label5.TabIndex = 28;
        this.label5.Tag = "Res=LBL_REDUCTIONTIME";
        this.label5.Text = "Datenreduktion über :";
        // 
        // ReductionCB
        // 
        this.ReductionCB.Enabled = false;
        this.ReductionCB.FormattingEnabled = true;
        this.ReductionCB.Items.AddRange(new object[] {
            "Res=CB_1H",
            "Res=CB_2H",
            "Res=CB_1DAY",
            "Res=CB_1WEEK",
            "Res=CB_1MONTH",
            "Res=CB_1YEAR"});
        this.ReductionCB.Location = new System.Drawing.Point(143, 26);
        this.ReductionCB.Name = "ReductionCB";
        this.ReductionCB.Size = new System.Drawing.Size(95, 21);
        this.ReductionCB.TabIndex = 27;
        // 
        // groupBox3
        // 
        this.groupBox3.Controls.Add(this.buttonCancel);
        this.groupBox3.Controls.Add(this.buttonOK);
        this.groupBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.groupBox3.Location = new System.Drawing.Point(0, 525);
        this.groupBox3.Name = "groupBox3";
        this.groupBox3.Size = new System.Drawing.Size(247, 132);
        this.groupBox3.TabIndex = 8;
        this.groupBox3.TabStop = false;
        // 
        // buttonCancel
        // 
        this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.buttonCancel.Location = new System.Drawing.Point(140, 50);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(96, 40);
        this.buttonCancel.TabIndex = 23;
        this.buttonCancel.Tag = "Res=BTN_CANCEL";
        this.buttonCancel.Text = "Abbruch";
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        // 
        // buttonOK
        // 
        this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.buttonOK.Location = new System.Drawing.Point(13, 50);
        this.buttonOK.Name = "buttonOK";
        this.buttonOK.Size = new System.Drawing.Size(96, 40);
        this.buttonOK.TabIndex = 22;
        this.buttonOK.Tag = "Res=BTN_OK";
        this.buttonOK.Text = "OK";
        this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
        // 
        // groupBox2
        // 
        this.groupBox2.Controls.Add(this.groupBox1);
        this.groupBox2.Controls.Add(this.maskedTextBoxEnd);
        this.groupBox2.Controls.Add(this.label3);
        this.groupBox2.Controls.Add(this.label2);
        this.groupBox2.Controls.Add(this.maskedTextBoxStart);
        this.groupBox2.Controls.Add(this.label4);
        this.groupBox2.Controls.Add(this.timeComboBox);
        this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
        this.groupBox2.Location = new System.Drawing.Point(0, 0);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(247, 288);
        this.groupBox2.TabIndex = 7;
        this.groupBox2.TabStop = false;
        this.groupBox2.Tag = "Res=LBL_OPTIONS";
        this.groupBox2.Text = "Optionen";
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.inputModeRB3);
        this.groupBox1.Controls.Add(this.inputModeRB2);
        this.groupBox1.Controls.Add(this.inputModeRB1);
        this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.groupBox1.Location = new System.Drawing.Point(13, 181);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(222, 90);
        this.groupBox1.TabIndex = 29;
        this.groupBox1.TabStop = false;
        this.groupBox1.Tag = "Res=GRB_INPUTMODE";
        this.groupBox1.Text = "Eingabemodus";
        // 
        // inputModeRB3
        // 
        this.inputModeRB3.AutoSize = true;
        this.inputModeRB3.Location = new System.Drawing.Point(6, 65);
        this.inputModeRB3.Name = "inputModeRB3";
        this.inputModeRB3.Size = new System.Drawing.Size(191, 17);
        this.inputModeRB3.TabIndex = 2;
        this.inputModeRB3.Tag = "Res=RB_ENDINTV";
        this.inputModeRB3.Text = "Endzeit und Anzeige-Intervall";
        this.inputModeRB3.UseVisualStyleBackColor = true;
        this.inputModeRB3.CheckedChanged += new System.EventHandler(this.inputModeRB3_CheckedChanged);
        // 
        // inputModeRB2
        // 
        this.inputModeRB2.AutoSize = true;
        this.inputModeRB2.Location = new System.Drawing.Point(6, 42);
        this.inputModeRB2.Name = "inputModeRB2";
        this.inputModeRB2.Size = new System.Drawing.Size(192, 17);
        this.inputModeRB2.TabIndex = 1;
        this.inputModeRB2.Tag = "Res=RB_STARTINTV";
        this.inputModeRB2.Text = "Sartzeit und Anzeige-Intervall";
        this.inputModeRB2.UseVisualStyleBackColor = true;
        this.inputModeRB2.CheckedChanged += new System.EventHandler(this.inputModeRB2_CheckedChanged);
        // 
        // inputModeRB1
        // 
        this.inputModeRB1.AutoSize = true;
        this.inputModeRB1.Checked = true;
        this.inputModeRB1.Location = new System.Drawing.Point(6, 19);
        this.inputModeRB1.Name = "inputModeRB1";
        this.inputModeRB1.Size = new System.Drawing.Size(159, 17);
        this.inputModeRB1.TabIndex = 0;
        this.inputModeRB1.TabStop = true;
        this.inputModeRB1.Tag = "Res=RB_STARTEND";
        this.inputModeRB1.Text = "Start- und Endzeitpunkt";
        this.inputModeRB1.UseVisualStyleBackColor = true;
        this.inputModeRB1.Click += new System.EventHandler(this.inputModeRB1_Click);
        // 
        // maskedTextBoxEnd
        // 
        this.maskedTextBoxEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.maskedTextBoxEnd.Location = new System.Drawing.Point(96, 72);
        this.maskedTextBoxEnd.Mask = "00/00/0000 00:00:00";
        this.maskedTextBoxEnd.Name = "maskedTextBoxEnd";
        this.maskedTextBoxEnd.Size = new System.Drawing.Size(139, 22);
        this.maskedTextBoxEnd.TabIndex = 28;
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Enabled = false;
        this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label3.Location = new System.Drawing.Point(9, 77);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(85, 13);
        this.label3.TabIndex = 27;
        this.label3.Tag = "Res=LBL_HISEND";
        this.label3.Text = "Endzeitpunkt:";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Enabled = false;
        this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label2.Location = new System.Drawing.Point(71, 114);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(106, 13);
        this.label2.TabIndex = 26;
        this.label2.Tag = "Res=LBL_HISTIMESEL";
        this.label2.Text = "Anzeige-Intervall:";
        // 
        // maskedTextBoxStart
        // 
        this.maskedTextBoxStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.maskedTextBoxStart.Location = new System.Drawing.Point(97, 24);
        this.maskedTextBoxStart.Mask = "00/00/0000 00:00:00";
        this.maskedTextBoxStart.Name = "maskedTextBoxStart";
        this.maskedTextBoxStart.Size = new System.Drawing.Size(139, 22);
        this.maskedTextBoxStart.TabIndex = 25;
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Enabled = false;
        this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label4.Location = new System.Drawing.Point(10, 29);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(90, 13);
        this.label4.TabIndex = 24;
        this.label4.Tag = "Res=LBL_HISSTART";
        this.label4.Text = "Startzeitpunkt:";
        // 
        // timeComboBox
        // 
        this.timeComboBox.Enabled = false;
        this.timeComboBox.FormattingEnabled = true;
        this.timeComboBox.Items.AddRange(new object[] {
            "Res=CB_1MIN",
            "Res=CB_5MIN",
            "Res=CB_10MIN",
            "Res=CB_15MIN",
            "Res=CB_30MIN",
            "Res=CB_1H",
            "Res=CB_2H",
            "Res=CB_4H",
            "Res=CB_6H",
            "Res=CB_8H",
            "Res=CB_12H",
            "Res=CB_16H",
            "Res=CB_1DAY",
            "Res=CB_1WEEK",
            "Res=CB_1MONTH"});
        this.timeComboBox.Location = new System.Drawing.Point(60, 140);
        this.timeComboBox.Name = "timeComboBox";
        this.timeComboBox.Size = new System.Drawing.Size(138, 21);
        this.timeComboBox.TabIndex = 7;
        this.timeComboBox.SelectedIndexChanged += new System.EventHandler(this.timeComboBox_SelectedIndexChanged);
        // 
        // radioButtonScale2
        // 
        this.radioButtonScale2.AutoSize = true;
        this.radioButtonScale2.Location = new System.Drawing.Point(354, 465);
        this.radioButtonScale2.Name = "radioButtonScale2";
        this.radioButtonScale2.Size = new System.Drawing.Size(14, 13);
        this.radioButtonScale2.TabIndex = 18;
        this.radioButtonScale2.UseVisualStyleBackColor = true;
        // 
        // radioButtonScale1
        // 
        this.radioButtonScale1.AutoSize = true;
        this.radioButtonScale1.Checked = true;
        this.radioButtonScale1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.radioButtonScale1.Location = new System.Drawing.Point(354, 171);
        this.radioButtonScale1.Name = "radioButtonScale1";
        this.radioButtonScale1.Size = new System.Drawing.Size(14, 13);
        this.radioButtonScale1.TabIndex = 17;
        this.radioButtonScale1.TabStop = true;
        this.radioButtonScale1.UseVisualStyleBackColor = true;
        // 
        // label6
        // 
        this.label6.AutoSize = true;
        this.label6.Location = new System.Drawing.Point(354, 70);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(14, 91);
        this.label6.TabIndex = 19;
        this.label6.Text = "S\r\nk\r\na\r\nl\r\na\r\n\r\n1";
        // 
        // label8
        // 
        this.label8.AutoSize = true;
        this.label8.Location = new System.Drawing.Point(354, 364);
        this.label8.Name = "label8";
        this.label8.Size = new System.Drawing.Size(14, 91);
        this.label8.TabIndex = 20;
        this.label8.Text = "S\r\nk\r\na\r\nl\r\na\r\n\r\n2";
        // 
        // SelectHisItemsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(952, 657);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.radioButtonScale2);
        this.Controls.Add(this.radioButtonScale1);
        this.Controls.Add(this.rightPanel);
        this.Controls.Add(this.splitter3);
        this.Controls.Add(this.listboxPanel);
        this.Controls.Add(this.splitter1);
        this.Controls.Add(this.leftPanel);
        this.Name = "SelectHisItemsForm";
        this.Tag = "Res=SELHISITEM";
        this.Text = "Select History items";
        this.leftPanel.ResumeLayout(false);
        this.PopUpMenu.ResumeLayout(false);
        this.listboxPanel.ResumeLayout(false);
        this.contextMenuStrip1.ResumeLayout(false);
        this.rightPanel.ResumeLayout(false);
        this.groupBox5.ResumeLayout(false);
        this.ReductionGB.ResumeLayout(false);
        this.ReductionGB.PerformLayout();
        this.groupBox4.ResumeLayout(false);
        this.groupBox4.PerformLayout();
        this.groupBox3.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion    

    private string m_CultureString = "de";
    private Opc.Da.Server m_Server = null;
    private Opc.Da.Subscription[] m_Subscriptions = null;
    private System.Collections.ArrayList m_selItemsGroup1 = new System.Collections.ArrayList();
    private System.Collections.ArrayList m_selItemsGroup2 = new System.Collections.ArrayList();
    private System.Collections.ArrayList[] m_selItems = new System.Collections.ArrayList[2];
    private TordeVel.REDUCTIONMODE m_ValMode = TordeVel.REDUCTIONMODE.Arith_Average;
    private short m_DiagramMode = 1;
    private System.Windows.Forms.Panel leftPanel;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.TreeView itemTV;
    private System.Windows.Forms.Panel listboxPanel;
    private System.Windows.Forms.ListBox listBoxGroup1Items;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Splitter splitter3;
    private System.Windows.Forms.Panel rightPanel;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.ComboBox timeComboBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.MaskedTextBox maskedTextBoxStart;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.MaskedTextBox maskedTextBoxEnd;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton inputModeRB2;
    private System.Windows.Forms.RadioButton inputModeRB1;
    private System.Windows.Forms.RadioButton inputModeRB3;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem LoadFromFileMI;
    private System.Windows.Forms.ToolStripMenuItem SaveToFileMI;
    private System.Windows.Forms.ContextMenuStrip PopUpMenu;
    private System.Windows.Forms.ToolStripMenuItem PickMI;
    private System.Windows.Forms.ToolStripMenuItem PickChildrenMI;
    private System.Windows.Forms.TreeNode m_SelNode = null;

    private TordeVel.PELRAVELResources m_Res;
    private TordeVel.MSICONFIGSTRUCT m_ConfigData;

    private System.Windows.Forms.GroupBox ReductionGB;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.RadioButton MaximumRB;
    private System.Windows.Forms.RadioButton MinimumRB;
    private System.Windows.Forms.RadioButton Average1RB;
    private System.Windows.Forms.RadioButton Sum2RB;
    private System.Windows.Forms.RadioButton Average2RB;
    private System.Windows.Forms.RadioButton Sum1RB;
    private System.Windows.Forms.GroupBox groupBox5;
    private System.Windows.Forms.Label xItem;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.ListBox listBoxGroup2Items;
    private System.Windows.Forms.Splitter splitter2;
    private bool m_bTwoScales = false;
    private System.Windows.Forms.RadioButton radioButtonScale2;
    private System.Windows.Forms.RadioButton radioButtonScale1;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label8;
    public System.Windows.Forms.ComboBox ReductionCB;
  }
}
