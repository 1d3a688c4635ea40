namespace CheckFramework
{
    partial class UserControlTouchFrontendConfig0032
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelTCopGainNumber = new System.Windows.Forms.Label();
            this.hexNumericUpDownCSA_CFB = new Common.HexNumericUpDown();
            this.groupBoxTimings = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelTimings = new System.Windows.Forms.TableLayoutPanel();
            this.labelINIT = new System.Windows.Forms.Label();
            this.labelCSA_RESET = new System.Windows.Forms.Label();
            this.numericUpDownCSA_INIT = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownCSA_RESET = new System.Windows.Forms.NumericUpDown();
            this.labelCSA_INIT = new System.Windows.Forms.Label();
            this.numericUpDownINIT = new System.Windows.Forms.NumericUpDown();
            this.labelCDOE_DELAY = new System.Windows.Forms.Label();
            this.numericUpDownCDOE_DELAY = new System.Windows.Forms.NumericUpDown();
            this.labelINJ = new System.Windows.Forms.Label();
            this.numericUpDownINJ = new System.Windows.Forms.NumericUpDown();
            this.labelBurstTime = new System.Windows.Forms.Label();
            this.labelBurstTimeValue = new System.Windows.Forms.Label();
            this.labelChargeTransfer = new System.Windows.Forms.Label();
            this.labelChargeTransferTime = new System.Windows.Forms.Label();
            this.hexNumericUpDownCSA_LPF = new Common.HexNumericUpDown();
            this.hexNumericUpDownTcopGain = new Common.HexNumericUpDown();
            this.labelTCopGain = new System.Windows.Forms.Label();
            this.comboBoxSHGain = new System.Windows.Forms.ComboBox();
            this.labelSHGain = new System.Windows.Forms.Label();
            this.labelCSA_CFB = new System.Windows.Forms.Label();
            this.labelCSA_LPF = new System.Windows.Forms.Label();
            this.comboBoxBurstEdgeModes = new System.Windows.Forms.ComboBox();
            this.numericUpDownVcd = new System.Windows.Forms.NumericUpDown();
            this.labelVcd = new System.Windows.Forms.Label();
            this.checkBoxUseDeviceDefaultConfig = new System.Windows.Forms.CheckBox();
            this.panelOther = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCSA_CFB)).BeginInit();
            this.groupBoxTimings.SuspendLayout();
            this.tableLayoutPanelTimings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCSA_INIT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCSA_RESET)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownINIT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCDOE_DELAY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownINJ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCSA_LPF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownTcopGain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVcd)).BeginInit();
            this.panelOther.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTCopGainNumber
            // 
            this.labelTCopGainNumber.AutoSize = true;
            this.labelTCopGainNumber.Location = new System.Drawing.Point(163, 125);
            this.labelTCopGainNumber.Name = "labelTCopGainNumber";
            this.labelTCopGainNumber.Size = new System.Drawing.Size(32, 12);
            this.labelTCopGainNumber.TabIndex = 29;
            this.labelTCopGainNumber.Text = "1.000";
            // 
            // hexNumericUpDownCSA_CFB
            // 
            this.hexNumericUpDownCSA_CFB.Hexadecimal = true;
            this.hexNumericUpDownCSA_CFB.Location = new System.Drawing.Point(73, 60);
            this.hexNumericUpDownCSA_CFB.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.hexNumericUpDownCSA_CFB.Maximum = new decimal(new int[] {
            63,
            0,
            0,
            0});
            this.hexNumericUpDownCSA_CFB.Name = "hexNumericUpDownCSA_CFB";
            this.hexNumericUpDownCSA_CFB.HexFormat = "0x{0:X2}";
            this.hexNumericUpDownCSA_CFB.Size = new System.Drawing.Size(61, 22);
            this.hexNumericUpDownCSA_CFB.TabIndex = 28;
            // 
            // groupBoxTimings
            // 
            this.groupBoxTimings.Controls.Add(this.tableLayoutPanelTimings);
            this.groupBoxTimings.Location = new System.Drawing.Point(3, 24);
            this.groupBoxTimings.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBoxTimings.Name = "groupBoxTimings";
            this.groupBoxTimings.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBoxTimings.Size = new System.Drawing.Size(433, 124);
            this.groupBoxTimings.TabIndex = 20;
            this.groupBoxTimings.TabStop = false;
            this.groupBoxTimings.Text = "Timings (μS)";
            // 
            // tableLayoutPanelTimings
            // 
            this.tableLayoutPanelTimings.ColumnCount = 6;
            this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanelTimings.Controls.Add(this.labelINIT, 0, 0);
            this.tableLayoutPanelTimings.Controls.Add(this.labelCSA_RESET, 0, 1);
            this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownCSA_INIT, 1, 2);
            this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownCSA_RESET, 1, 1);
            this.tableLayoutPanelTimings.Controls.Add(this.labelCSA_INIT, 0, 2);
            this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownINIT, 1, 0);
            this.tableLayoutPanelTimings.Controls.Add(this.labelCDOE_DELAY, 2, 0);
            this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownCDOE_DELAY, 3, 0);
            this.tableLayoutPanelTimings.Controls.Add(this.labelINJ, 2, 1);
            this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownINJ, 3, 1);
            this.tableLayoutPanelTimings.Controls.Add(this.labelBurstTime, 4, 1);
            this.tableLayoutPanelTimings.Controls.Add(this.labelBurstTimeValue, 5, 1);
            this.tableLayoutPanelTimings.Controls.Add(this.labelChargeTransfer, 4, 0);
            this.tableLayoutPanelTimings.Controls.Add(this.labelChargeTransferTime, 5, 0);
            this.tableLayoutPanelTimings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelTimings.Location = new System.Drawing.Point(3, 19);
            this.tableLayoutPanelTimings.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanelTimings.Name = "tableLayoutPanelTimings";
            this.tableLayoutPanelTimings.RowCount = 3;
            this.tableLayoutPanelTimings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelTimings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelTimings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelTimings.Size = new System.Drawing.Size(427, 101);
            this.tableLayoutPanelTimings.TabIndex = 14;
            // 
            // labelINIT
            // 
            this.labelINIT.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelINIT.AutoSize = true;
            this.labelINIT.Location = new System.Drawing.Point(3, 10);
            this.labelINIT.Name = "labelINIT";
            this.labelINIT.Size = new System.Drawing.Size(28, 12);
            this.labelINIT.TabIndex = 0;
            this.labelINIT.Text = "INIT";
            // 
            // labelCSA_RESET
            // 
            this.labelCSA_RESET.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCSA_RESET.AutoSize = true;
            this.labelCSA_RESET.Location = new System.Drawing.Point(3, 43);
            this.labelCSA_RESET.Name = "labelCSA_RESET";
            this.labelCSA_RESET.Size = new System.Drawing.Size(68, 12);
            this.labelCSA_RESET.TabIndex = 8;
            this.labelCSA_RESET.Text = "CSA_RESET";
            // 
            // numericUpDownCSA_INIT
            // 
            this.numericUpDownCSA_INIT.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.numericUpDownCSA_INIT.DecimalPlaces = 4;
            this.numericUpDownCSA_INIT.Location = new System.Drawing.Point(75, 72);
            this.numericUpDownCSA_INIT.Margin = new System.Windows.Forms.Padding(0);
            this.numericUpDownCSA_INIT.Name = "numericUpDownCSA_INIT";
            this.numericUpDownCSA_INIT.Size = new System.Drawing.Size(63, 22);
            this.numericUpDownCSA_INIT.TabIndex = 7;
            this.numericUpDownCSA_INIT.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // numericUpDownCSA_RESET
            // 
            this.numericUpDownCSA_RESET.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.numericUpDownCSA_RESET.DecimalPlaces = 4;
            this.numericUpDownCSA_RESET.Location = new System.Drawing.Point(75, 38);
            this.numericUpDownCSA_RESET.Margin = new System.Windows.Forms.Padding(0);
            this.numericUpDownCSA_RESET.Name = "numericUpDownCSA_RESET";
            this.numericUpDownCSA_RESET.Size = new System.Drawing.Size(63, 22);
            this.numericUpDownCSA_RESET.TabIndex = 9;
            this.numericUpDownCSA_RESET.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelCSA_INIT
            // 
            this.labelCSA_INIT.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCSA_INIT.AutoSize = true;
            this.labelCSA_INIT.Location = new System.Drawing.Point(3, 77);
            this.labelCSA_INIT.Name = "labelCSA_INIT";
            this.labelCSA_INIT.Size = new System.Drawing.Size(56, 12);
            this.labelCSA_INIT.TabIndex = 6;
            this.labelCSA_INIT.Text = "CSA_INIT";
            // 
            // numericUpDownINIT
            // 
            this.numericUpDownINIT.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.numericUpDownINIT.DecimalPlaces = 4;
            this.numericUpDownINIT.Location = new System.Drawing.Point(75, 5);
            this.numericUpDownINIT.Margin = new System.Windows.Forms.Padding(0);
            this.numericUpDownINIT.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownINIT.Name = "numericUpDownINIT";
            this.numericUpDownINIT.Size = new System.Drawing.Size(63, 22);
            this.numericUpDownINIT.TabIndex = 5;
            this.numericUpDownINIT.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelCDOE_DELAY
            // 
            this.labelCDOE_DELAY.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCDOE_DELAY.AutoSize = true;
            this.labelCDOE_DELAY.Location = new System.Drawing.Point(148, 4);
            this.labelCDOE_DELAY.Name = "labelCDOE_DELAY";
            this.labelCDOE_DELAY.Size = new System.Drawing.Size(72, 24);
            this.labelCDOE_DELAY.TabIndex = 10;
            this.labelCDOE_DELAY.Text = "CDOE_DELAY";
            // 
            // numericUpDownCDOE_DELAY
            // 
            this.numericUpDownCDOE_DELAY.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.numericUpDownCDOE_DELAY.DecimalPlaces = 4;
            this.numericUpDownCDOE_DELAY.Location = new System.Drawing.Point(230, 5);
            this.numericUpDownCDOE_DELAY.Margin = new System.Windows.Forms.Padding(0);
            this.numericUpDownCDOE_DELAY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownCDOE_DELAY.Name = "numericUpDownCDOE_DELAY";
            this.numericUpDownCDOE_DELAY.Size = new System.Drawing.Size(64, 22);
            this.numericUpDownCDOE_DELAY.TabIndex = 11;
            this.numericUpDownCDOE_DELAY.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelINJ
            // 
            this.labelINJ.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelINJ.AutoSize = true;
            this.labelINJ.Location = new System.Drawing.Point(148, 43);
            this.labelINJ.Name = "labelINJ";
            this.labelINJ.Size = new System.Drawing.Size(21, 12);
            this.labelINJ.TabIndex = 12;
            this.labelINJ.Text = "INJ";
            // 
            // numericUpDownINJ
            // 
            this.numericUpDownINJ.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.numericUpDownINJ.DecimalPlaces = 4;
            this.numericUpDownINJ.Location = new System.Drawing.Point(230, 38);
            this.numericUpDownINJ.Margin = new System.Windows.Forms.Padding(0);
            this.numericUpDownINJ.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownINJ.Name = "numericUpDownINJ";
            this.numericUpDownINJ.Size = new System.Drawing.Size(64, 22);
            this.numericUpDownINJ.TabIndex = 13;
            this.numericUpDownINJ.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelBurstTime
            // 
            this.labelBurstTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelBurstTime.AutoSize = true;
            this.labelBurstTime.Location = new System.Drawing.Point(303, 43);
            this.labelBurstTime.Name = "labelBurstTime";
            this.labelBurstTime.Size = new System.Drawing.Size(30, 12);
            this.labelBurstTime.TabIndex = 14;
            this.labelBurstTime.Text = "Burst";
            // 
            // labelBurstTimeValue
            // 
            this.labelBurstTimeValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelBurstTimeValue.AutoSize = true;
            this.labelBurstTimeValue.Location = new System.Drawing.Point(373, 43);
            this.labelBurstTimeValue.Name = "labelBurstTimeValue";
            this.labelBurstTimeValue.Size = new System.Drawing.Size(11, 12);
            this.labelBurstTimeValue.TabIndex = 15;
            this.labelBurstTimeValue.Text = "0";
            // 
            // labelChargeTransfer
            // 
            this.labelChargeTransfer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelChargeTransfer.AutoSize = true;
            this.labelChargeTransfer.Location = new System.Drawing.Point(303, 4);
            this.labelChargeTransfer.Name = "labelChargeTransfer";
            this.labelChargeTransfer.Size = new System.Drawing.Size(44, 24);
            this.labelChargeTransfer.TabIndex = 16;
            this.labelChargeTransfer.Text = "Charge Transfer";
            // 
            // labelChargeTransferTime
            // 
            this.labelChargeTransferTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelChargeTransferTime.AutoSize = true;
            this.labelChargeTransferTime.Location = new System.Drawing.Point(373, 10);
            this.labelChargeTransferTime.Name = "labelChargeTransferTime";
            this.labelChargeTransferTime.Size = new System.Drawing.Size(11, 12);
            this.labelChargeTransferTime.TabIndex = 17;
            this.labelChargeTransferTime.Text = "0";
            // 
            // hexNumericUpDownCSA_LPF
            // 
            this.hexNumericUpDownCSA_LPF.Hexadecimal = true;
            this.hexNumericUpDownCSA_LPF.Location = new System.Drawing.Point(73, 31);
            this.hexNumericUpDownCSA_LPF.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.hexNumericUpDownCSA_LPF.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this.hexNumericUpDownCSA_LPF.Name = "hexNumericUpDownCSA_LPF";
            this.hexNumericUpDownCSA_LPF.HexFormat = "0x{0:X2}";
            this.hexNumericUpDownCSA_LPF.Size = new System.Drawing.Size(61, 22);
            this.hexNumericUpDownCSA_LPF.TabIndex = 27;
            // 
            // hexNumericUpDownTcopGain
            // 
            this.hexNumericUpDownTcopGain.Hexadecimal = true;
            this.hexNumericUpDownTcopGain.Location = new System.Drawing.Point(73, 119);
            this.hexNumericUpDownTcopGain.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.hexNumericUpDownTcopGain.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.hexNumericUpDownTcopGain.Name = "hexNumericUpDownTcopGain";
            this.hexNumericUpDownTcopGain.HexFormat = "0x{0:X4}";
            this.hexNumericUpDownTcopGain.Size = new System.Drawing.Size(73, 22);
            this.hexNumericUpDownTcopGain.TabIndex = 26;
            this.hexNumericUpDownTcopGain.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            // 
            // labelTCopGain
            // 
            this.labelTCopGain.AutoSize = true;
            this.labelTCopGain.Location = new System.Drawing.Point(9, 124);
            this.labelTCopGain.Name = "labelTCopGain";
            this.labelTCopGain.Size = new System.Drawing.Size(61, 12);
            this.labelTCopGain.TabIndex = 25;
            this.labelTCopGain.Text = "Digital Gain";
            // 
            // comboBoxSHGain
            // 
            this.comboBoxSHGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSHGain.FormattingEnabled = true;
            this.comboBoxSHGain.Location = new System.Drawing.Point(73, 91);
            this.comboBoxSHGain.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.comboBoxSHGain.Name = "comboBoxSHGain";
            this.comboBoxSHGain.Size = new System.Drawing.Size(89, 20);
            this.comboBoxSHGain.TabIndex = 24;
            this.comboBoxSHGain.SelectedIndexChanged += new System.EventHandler(this.comboBoxShGain_SelectedIndexChanged);
            // 
            // labelSHGain
            // 
            this.labelSHGain.AutoSize = true;
            this.labelSHGain.Location = new System.Drawing.Point(9, 94);
            this.labelSHGain.Name = "labelSHGain";
            this.labelSHGain.Size = new System.Drawing.Size(41, 12);
            this.labelSHGain.TabIndex = 23;
            this.labelSHGain.Text = "SHGain";
            // 
            // labelCSA_CFB
            // 
            this.labelCSA_CFB.AutoSize = true;
            this.labelCSA_CFB.Location = new System.Drawing.Point(9, 64);
            this.labelCSA_CFB.Name = "labelCSA_CFB";
            this.labelCSA_CFB.Size = new System.Drawing.Size(55, 12);
            this.labelCSA_CFB.TabIndex = 22;
            this.labelCSA_CFB.Text = "CSA_CFB";
            // 
            // labelCSA_LPF
            // 
            this.labelCSA_LPF.AutoSize = true;
            this.labelCSA_LPF.Location = new System.Drawing.Point(9, 34);
            this.labelCSA_LPF.Name = "labelCSA_LPF";
            this.labelCSA_LPF.Size = new System.Drawing.Size(52, 12);
            this.labelCSA_LPF.TabIndex = 21;
            this.labelCSA_LPF.Text = "CSA_LPF";
            // 
            // comboBoxBurstEdgeModes
            // 
            this.comboBoxBurstEdgeModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBurstEdgeModes.FormattingEnabled = true;
            this.comboBoxBurstEdgeModes.Location = new System.Drawing.Point(9, 5);
            this.comboBoxBurstEdgeModes.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.comboBoxBurstEdgeModes.Name = "comboBoxBurstEdgeModes";
            this.comboBoxBurstEdgeModes.Size = new System.Drawing.Size(167, 20);
            this.comboBoxBurstEdgeModes.TabIndex = 19;
            this.comboBoxBurstEdgeModes.SelectedIndexChanged += new System.EventHandler(this.comboBoxBurstEdgeModes_SelectedIndexChanged);
            // 
            // numericUpDownVcd
            // 
            this.numericUpDownVcd.Location = new System.Drawing.Point(234, 6);
            this.numericUpDownVcd.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownVcd.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownVcd.Name = "numericUpDownVcd";
            this.numericUpDownVcd.Size = new System.Drawing.Size(50, 22);
            this.numericUpDownVcd.TabIndex = 33;
            this.numericUpDownVcd.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            // 
            // labelVcd
            // 
            this.labelVcd.AutoSize = true;
            this.labelVcd.Location = new System.Drawing.Point(188, 8);
            this.labelVcd.Name = "labelVcd";
            this.labelVcd.Size = new System.Drawing.Size(40, 12);
            this.labelVcd.TabIndex = 32;
            this.labelVcd.Text = "Vcd(V)";
            // 
            // checkBoxUseDeviceDefaultConfig
            // 
            this.checkBoxUseDeviceDefaultConfig.AutoSize = true;
            this.checkBoxUseDeviceDefaultConfig.Checked = true;
            this.checkBoxUseDeviceDefaultConfig.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseDeviceDefaultConfig.Location = new System.Drawing.Point(9, 3);
            this.checkBoxUseDeviceDefaultConfig.Name = "checkBoxUseDeviceDefaultConfig";
            this.checkBoxUseDeviceDefaultConfig.Size = new System.Drawing.Size(166, 16);
            this.checkBoxUseDeviceDefaultConfig.TabIndex = 34;
            this.checkBoxUseDeviceDefaultConfig.Text = "Use device default AFE config";
            this.checkBoxUseDeviceDefaultConfig.UseVisualStyleBackColor = true;
            this.checkBoxUseDeviceDefaultConfig.CheckedChanged += new System.EventHandler(this.checkBoxUseDeviceDefaultConfig_CheckedChanged);
            // 
            // panelOther
            // 
            this.panelOther.Controls.Add(this.labelSHGain);
            this.panelOther.Controls.Add(this.hexNumericUpDownCSA_CFB);
            this.panelOther.Controls.Add(this.labelCSA_CFB);
            this.panelOther.Controls.Add(this.hexNumericUpDownTcopGain);
            this.panelOther.Controls.Add(this.labelTCopGainNumber);
            this.panelOther.Controls.Add(this.comboBoxBurstEdgeModes);
            this.panelOther.Controls.Add(this.comboBoxSHGain);
            this.panelOther.Controls.Add(this.labelCSA_LPF);
            this.panelOther.Controls.Add(this.labelVcd);
            this.panelOther.Controls.Add(this.numericUpDownVcd);
            this.panelOther.Controls.Add(this.hexNumericUpDownCSA_LPF);
            this.panelOther.Controls.Add(this.labelTCopGain);
            this.panelOther.Location = new System.Drawing.Point(442, 0);
            this.panelOther.Name = "panelOther";
            this.panelOther.Size = new System.Drawing.Size(287, 152);
            this.panelOther.TabIndex = 35;
            // 
            // UserControlTouchFrontendConfig0032
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxUseDeviceDefaultConfig);
            this.Controls.Add(this.groupBoxTimings);
            this.Controls.Add(this.panelOther);
            this.Name = "UserControlTouchFrontendConfig0032";
            this.Size = new System.Drawing.Size(732, 152);
            this.Load += new System.EventHandler(this.UserControlTouchFrontendConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCSA_CFB)).EndInit();
            this.groupBoxTimings.ResumeLayout(false);
            this.tableLayoutPanelTimings.ResumeLayout(false);
            this.tableLayoutPanelTimings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCSA_INIT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCSA_RESET)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownINIT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCDOE_DELAY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownINJ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCSA_LPF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownTcopGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVcd)).EndInit();
            this.panelOther.ResumeLayout(false);
            this.panelOther.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
