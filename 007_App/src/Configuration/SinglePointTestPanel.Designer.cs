namespace Configuration {
    partial class SinglePointTestPanel {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.tlpSinglePointTst = new System.Windows.Forms.TableLayoutPanel();
            this.lbDataDiffTstInnerH = new System.Windows.Forms.Label();
            this.ntbDataDiffTstInnerHMin = new Firmware.Indicator();
            this.ntbDataDiffTstInnerHMax = new Firmware.Indicator();
            this.lbDataDiffTstTopH = new System.Windows.Forms.Label();
            this.ntbDataDiffTstTopHMin = new Firmware.Indicator();
            this.ntbDataDiffTstTopHMax = new Firmware.Indicator();
            this.lbDataDiffTstBottomH = new System.Windows.Forms.Label();
            this.ntbDataDiffTstBottomHMin = new Firmware.Indicator();
            this.ntbDataDiffTstBottomHMax = new Firmware.Indicator();
            this.lbDataDiffTstLeftH = new System.Windows.Forms.Label();
            this.ntbDataDiffTstLeftHMin = new Firmware.Indicator();
            this.ntbDataDiffTstLeftHMax = new Firmware.Indicator();
            this.lbDataDiffTstRightH = new System.Windows.Forms.Label();
            this.ntbDataDiffTstRightHMin = new Firmware.Indicator();
            this.ntbDataDiffTstRightHMax = new Firmware.Indicator();
            this.lbDataDiffTstInnerV = new System.Windows.Forms.Label();
            this.ntbDataDiffTstInnerVMin = new Firmware.Indicator();
            this.ntbDataDiffTstInnerVMax = new Firmware.Indicator();
            this.lbDataDiffTstTopV = new System.Windows.Forms.Label();
            this.ntbDataDiffTstTopVMin = new Firmware.Indicator();
            this.ntbDataDiffTstTopVMax = new Firmware.Indicator();
            this.lbDataDiffTstBottomV = new System.Windows.Forms.Label();
            this.ntbDataDiffTstBottomVMin = new Firmware.Indicator();
            this.ntbDataDiffTstBottomVMax = new Firmware.Indicator();
            this.lbDataDiffTstLeftV = new System.Windows.Forms.Label();
            this.ntbDataDiffTstLeftVMin = new Firmware.Indicator();
            this.ntbDataDiffTstLeftVMax = new Firmware.Indicator();
            this.lbDataDiffTstRightV = new System.Windows.Forms.Label();
            this.ntbDataDiffTstRightVMin = new Firmware.Indicator();
            this.ntbDataDiffTstRightVMax = new Firmware.Indicator();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cbNoCornerChk = new System.Windows.Forms.CheckBox();
            this.lbEdgeNum = new System.Windows.Forms.Label();
            this.lbSampleNum = new System.Windows.Forms.Label();
            this.ntbDataDiffTstEdgeNum = new Firmware.Indicator();
            this.ntbSampleNum = new Firmware.Indicator();
            this.edtErrMsg = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.uctisSinglePointTst = new CaptionedTextBox();
            this.tlpSinglePointTst.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtErrMsg)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpSinglePointTst
            // 
            this.tlpSinglePointTst.BackColor = System.Drawing.Color.Transparent;
            this.tlpSinglePointTst.ColumnCount = 15;
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstInnerH, 0, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerHMin, 1, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerHMax, 2, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstTopH, 3, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopHMin, 4, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopHMax, 5, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstBottomH, 6, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomHMin, 7, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomHMax, 8, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstLeftH, 9, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftHMin, 10, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftHMax, 11, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstRightH, 12, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightHMin, 13, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightHMax, 14, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstInnerV, 0, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerVMin, 1, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerVMax, 2, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstTopV, 3, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopVMin, 4, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopVMax, 5, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstBottomV, 6, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomVMin, 7, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomVMax, 8, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstLeftV, 9, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftVMin, 10, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftVMax, 11, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstRightV, 12, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightVMin, 13, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightVMax, 14, 1);
            this.tlpSinglePointTst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpSinglePointTst.Location = new System.Drawing.Point(0, 0);
            this.tlpSinglePointTst.Margin = new System.Windows.Forms.Padding(0);
            this.tlpSinglePointTst.Name = "tlpSinglePointTst";
            this.tlpSinglePointTst.RowCount = 2;
            this.tlpSinglePointTst.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSinglePointTst.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tlpSinglePointTst.Size = new System.Drawing.Size(613, 84);
            this.tlpSinglePointTst.TabIndex = 57;
            // 
            // lbDataDiffTstInnerH
            // 
            this.lbDataDiffTstInnerH.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstInnerH.AutoSize = true;
            this.lbDataDiffTstInnerH.Location = new System.Drawing.Point(2, 18);
            this.lbDataDiffTstInnerH.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstInnerH.Name = "lbDataDiffTstInnerH";
            this.lbDataDiffTstInnerH.Size = new System.Drawing.Size(26, 12);
            this.lbDataDiffTstInnerH.TabIndex = 10;
            this.lbDataDiffTstInnerH.Text = "InH ";
            // 
            // ntbDataDiffTstInnerHMin
            // 
            this.ntbDataDiffTstInnerHMin.Maximum = 0L;
            this.ntbDataDiffTstInnerHMin.Minimum = 0L;
            this.ntbDataDiffTstInnerHMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstInnerHMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstInnerHMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstInnerHMin.SetFormat("X4");
            this.ntbDataDiffTstInnerHMin.SetRangeCheck(true);
            this.ntbDataDiffTstInnerHMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstInnerHMin.SetAutoFormat(true);
            this.ntbDataDiffTstInnerHMin.Location = new System.Drawing.Point(32, 14);
            this.ntbDataDiffTstInnerHMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstInnerHMin.Name = "ntbDataDiffTstInnerHMin";
            this.ntbDataDiffTstInnerHMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstInnerHMin.TabIndex = 9;
            this.ntbDataDiffTstInnerHMin.TabStop = false;
            this.ntbDataDiffTstInnerHMin.Tag = "XC";
            this.ntbDataDiffTstInnerHMin.Text = "-20";
            this.ntbDataDiffTstInnerHMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerHMin.ShowValue(-20L);
            this.ntbDataDiffTstInnerHMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstInnerHMax
            // 
            this.ntbDataDiffTstInnerHMax.Maximum = 0L;
            this.ntbDataDiffTstInnerHMax.Minimum = 0L;
            this.ntbDataDiffTstInnerHMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstInnerHMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstInnerHMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstInnerHMax.SetFormat("X4");
            this.ntbDataDiffTstInnerHMax.SetRangeCheck(true);
            this.ntbDataDiffTstInnerHMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstInnerHMax.SetAutoFormat(true);
            this.ntbDataDiffTstInnerHMax.Location = new System.Drawing.Point(76, 14);
            this.ntbDataDiffTstInnerHMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstInnerHMax.Name = "ntbDataDiffTstInnerHMax";
            this.ntbDataDiffTstInnerHMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstInnerHMax.TabIndex = 9;
            this.ntbDataDiffTstInnerHMax.TabStop = false;
            this.ntbDataDiffTstInnerHMax.Tag = "XC";
            this.ntbDataDiffTstInnerHMax.Text = "20";
            this.ntbDataDiffTstInnerHMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerHMax.ShowValue(20L);
            this.ntbDataDiffTstInnerHMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstTopH
            // 
            this.lbDataDiffTstTopH.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstTopH.AutoSize = true;
            this.lbDataDiffTstTopH.Location = new System.Drawing.Point(120, 18);
            this.lbDataDiffTstTopH.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstTopH.Name = "lbDataDiffTstTopH";
            this.lbDataDiffTstTopH.Size = new System.Drawing.Size(32, 12);
            this.lbDataDiffTstTopH.TabIndex = 10;
            this.lbDataDiffTstTopH.Text = "TopH";
            // 
            // ntbDataDiffTstTopHMin
            // 
            this.ntbDataDiffTstTopHMin.Maximum = 0L;
            this.ntbDataDiffTstTopHMin.Minimum = 0L;
            this.ntbDataDiffTstTopHMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstTopHMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstTopHMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstTopHMin.SetFormat("X4");
            this.ntbDataDiffTstTopHMin.SetRangeCheck(true);
            this.ntbDataDiffTstTopHMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstTopHMin.SetAutoFormat(true);
            this.ntbDataDiffTstTopHMin.Location = new System.Drawing.Point(156, 14);
            this.ntbDataDiffTstTopHMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstTopHMin.Name = "ntbDataDiffTstTopHMin";
            this.ntbDataDiffTstTopHMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstTopHMin.TabIndex = 9;
            this.ntbDataDiffTstTopHMin.TabStop = false;
            this.ntbDataDiffTstTopHMin.Tag = "XC";
            this.ntbDataDiffTstTopHMin.Text = "-20";
            this.ntbDataDiffTstTopHMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstTopHMin.ShowValue(-20L);
            this.ntbDataDiffTstTopHMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstTopHMax
            // 
            this.ntbDataDiffTstTopHMax.Maximum = 0L;
            this.ntbDataDiffTstTopHMax.Minimum = 0L;
            this.ntbDataDiffTstTopHMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstTopHMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstTopHMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstTopHMax.SetFormat("X4");
            this.ntbDataDiffTstTopHMax.SetRangeCheck(true);
            this.ntbDataDiffTstTopHMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstTopHMax.SetAutoFormat(true);
            this.ntbDataDiffTstTopHMax.Location = new System.Drawing.Point(200, 14);
            this.ntbDataDiffTstTopHMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstTopHMax.Name = "ntbDataDiffTstTopHMax";
            this.ntbDataDiffTstTopHMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstTopHMax.TabIndex = 9;
            this.ntbDataDiffTstTopHMax.TabStop = false;
            this.ntbDataDiffTstTopHMax.Tag = "XC";
            this.ntbDataDiffTstTopHMax.Text = "20";
            this.ntbDataDiffTstTopHMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstTopHMax.ShowValue(20L);
            this.ntbDataDiffTstTopHMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstBottomH
            // 
            this.lbDataDiffTstBottomH.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstBottomH.AutoSize = true;
            this.lbDataDiffTstBottomH.Location = new System.Drawing.Point(244, 18);
            this.lbDataDiffTstBottomH.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstBottomH.Name = "lbDataDiffTstBottomH";
            this.lbDataDiffTstBottomH.Size = new System.Drawing.Size(33, 12);
            this.lbDataDiffTstBottomH.TabIndex = 10;
            this.lbDataDiffTstBottomH.Text = "BtmH";
            // 
            // ntbDataDiffTstBottomHMin
            // 
            this.ntbDataDiffTstBottomHMin.Maximum = 0L;
            this.ntbDataDiffTstBottomHMin.Minimum = 0L;
            this.ntbDataDiffTstBottomHMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstBottomHMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstBottomHMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstBottomHMin.SetFormat("X4");
            this.ntbDataDiffTstBottomHMin.SetRangeCheck(true);
            this.ntbDataDiffTstBottomHMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstBottomHMin.SetAutoFormat(true);
            this.ntbDataDiffTstBottomHMin.Location = new System.Drawing.Point(281, 14);
            this.ntbDataDiffTstBottomHMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstBottomHMin.Name = "ntbDataDiffTstBottomHMin";
            this.ntbDataDiffTstBottomHMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstBottomHMin.TabIndex = 9;
            this.ntbDataDiffTstBottomHMin.TabStop = false;
            this.ntbDataDiffTstBottomHMin.Tag = "XC";
            this.ntbDataDiffTstBottomHMin.Text = "-20";
            this.ntbDataDiffTstBottomHMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomHMin.ShowValue(-20L);
            this.ntbDataDiffTstBottomHMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstBottomHMax
            // 
            this.ntbDataDiffTstBottomHMax.Maximum = 0L;
            this.ntbDataDiffTstBottomHMax.Minimum = 0L;
            this.ntbDataDiffTstBottomHMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstBottomHMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstBottomHMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstBottomHMax.SetFormat("X4");
            this.ntbDataDiffTstBottomHMax.SetRangeCheck(true);
            this.ntbDataDiffTstBottomHMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstBottomHMax.SetAutoFormat(true);
            this.ntbDataDiffTstBottomHMax.Location = new System.Drawing.Point(325, 14);
            this.ntbDataDiffTstBottomHMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstBottomHMax.Name = "ntbDataDiffTstBottomHMax";
            this.ntbDataDiffTstBottomHMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstBottomHMax.TabIndex = 9;
            this.ntbDataDiffTstBottomHMax.TabStop = false;
            this.ntbDataDiffTstBottomHMax.Tag = "XC";
            this.ntbDataDiffTstBottomHMax.Text = "20";
            this.ntbDataDiffTstBottomHMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomHMax.ShowValue(20L);
            this.ntbDataDiffTstBottomHMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstLeftH
            // 
            this.lbDataDiffTstLeftH.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstLeftH.AutoSize = true;
            this.lbDataDiffTstLeftH.Location = new System.Drawing.Point(369, 18);
            this.lbDataDiffTstLeftH.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstLeftH.Name = "lbDataDiffTstLeftH";
            this.lbDataDiffTstLeftH.Size = new System.Drawing.Size(24, 12);
            this.lbDataDiffTstLeftH.TabIndex = 10;
            this.lbDataDiffTstLeftH.Text = "LfH";
            // 
            // ntbDataDiffTstLeftHMin
            // 
            this.ntbDataDiffTstLeftHMin.Maximum = 0L;
            this.ntbDataDiffTstLeftHMin.Minimum = 0L;
            this.ntbDataDiffTstLeftHMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstLeftHMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstLeftHMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstLeftHMin.SetFormat("X4");
            this.ntbDataDiffTstLeftHMin.SetRangeCheck(true);
            this.ntbDataDiffTstLeftHMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstLeftHMin.SetAutoFormat(true);
            this.ntbDataDiffTstLeftHMin.Location = new System.Drawing.Point(397, 14);
            this.ntbDataDiffTstLeftHMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstLeftHMin.Name = "ntbDataDiffTstLeftHMin";
            this.ntbDataDiffTstLeftHMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstLeftHMin.TabIndex = 9;
            this.ntbDataDiffTstLeftHMin.TabStop = false;
            this.ntbDataDiffTstLeftHMin.Tag = "XC";
            this.ntbDataDiffTstLeftHMin.Text = "-20";
            this.ntbDataDiffTstLeftHMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftHMin.ShowValue(-20L);
            this.ntbDataDiffTstLeftHMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstLeftHMax
            // 
            this.ntbDataDiffTstLeftHMax.Maximum = 0L;
            this.ntbDataDiffTstLeftHMax.Minimum = 0L;
            this.ntbDataDiffTstLeftHMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstLeftHMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstLeftHMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstLeftHMax.SetFormat("X4");
            this.ntbDataDiffTstLeftHMax.SetRangeCheck(true);
            this.ntbDataDiffTstLeftHMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstLeftHMax.SetAutoFormat(true);
            this.ntbDataDiffTstLeftHMax.Location = new System.Drawing.Point(441, 14);
            this.ntbDataDiffTstLeftHMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstLeftHMax.Name = "ntbDataDiffTstLeftHMax";
            this.ntbDataDiffTstLeftHMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstLeftHMax.TabIndex = 9;
            this.ntbDataDiffTstLeftHMax.TabStop = false;
            this.ntbDataDiffTstLeftHMax.Tag = "XC";
            this.ntbDataDiffTstLeftHMax.Text = "20";
            this.ntbDataDiffTstLeftHMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftHMax.ShowValue(20L);
            this.ntbDataDiffTstLeftHMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstRightH
            // 
            this.lbDataDiffTstRightH.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstRightH.AutoSize = true;
            this.lbDataDiffTstRightH.Location = new System.Drawing.Point(485, 18);
            this.lbDataDiffTstRightH.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstRightH.Name = "lbDataDiffTstRightH";
            this.lbDataDiffTstRightH.Size = new System.Drawing.Size(24, 12);
            this.lbDataDiffTstRightH.TabIndex = 10;
            this.lbDataDiffTstRightH.Text = "RtH";
            // 
            // ntbDataDiffTstRightHMin
            // 
            this.ntbDataDiffTstRightHMin.Maximum = 0L;
            this.ntbDataDiffTstRightHMin.Minimum = 0L;
            this.ntbDataDiffTstRightHMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstRightHMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstRightHMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstRightHMin.SetFormat("X4");
            this.ntbDataDiffTstRightHMin.SetRangeCheck(true);
            this.ntbDataDiffTstRightHMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstRightHMin.SetAutoFormat(true);
            this.ntbDataDiffTstRightHMin.Location = new System.Drawing.Point(513, 14);
            this.ntbDataDiffTstRightHMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstRightHMin.Name = "ntbDataDiffTstRightHMin";
            this.ntbDataDiffTstRightHMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstRightHMin.TabIndex = 9;
            this.ntbDataDiffTstRightHMin.TabStop = false;
            this.ntbDataDiffTstRightHMin.Tag = "XC";
            this.ntbDataDiffTstRightHMin.Text = "-20";
            this.ntbDataDiffTstRightHMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstRightHMin.ShowValue(-20L);
            this.ntbDataDiffTstRightHMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstRightHMax
            // 
            this.ntbDataDiffTstRightHMax.Maximum = 0L;
            this.ntbDataDiffTstRightHMax.Minimum = 0L;
            this.ntbDataDiffTstRightHMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstRightHMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstRightHMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstRightHMax.SetFormat("X4");
            this.ntbDataDiffTstRightHMax.SetRangeCheck(true);
            this.ntbDataDiffTstRightHMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstRightHMax.SetAutoFormat(true);
            this.ntbDataDiffTstRightHMax.Location = new System.Drawing.Point(557, 14);
            this.ntbDataDiffTstRightHMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstRightHMax.Name = "ntbDataDiffTstRightHMax";
            this.ntbDataDiffTstRightHMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstRightHMax.TabIndex = 9;
            this.ntbDataDiffTstRightHMax.TabStop = false;
            this.ntbDataDiffTstRightHMax.Tag = "XC";
            this.ntbDataDiffTstRightHMax.Text = "20";
            this.ntbDataDiffTstRightHMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstRightHMax.ShowValue(20L);
            this.ntbDataDiffTstRightHMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstInnerV
            // 
            this.lbDataDiffTstInnerV.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstInnerV.AutoSize = true;
            this.lbDataDiffTstInnerV.Location = new System.Drawing.Point(2, 60);
            this.lbDataDiffTstInnerV.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstInnerV.Name = "lbDataDiffTstInnerV";
            this.lbDataDiffTstInnerV.Size = new System.Drawing.Size(23, 12);
            this.lbDataDiffTstInnerV.TabIndex = 17;
            this.lbDataDiffTstInnerV.Text = "InV";
            // 
            // ntbDataDiffTstInnerVMin
            // 
            this.ntbDataDiffTstInnerVMin.Maximum = 0L;
            this.ntbDataDiffTstInnerVMin.Minimum = 0L;
            this.ntbDataDiffTstInnerVMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstInnerVMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstInnerVMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstInnerVMin.SetFormat("X4");
            this.ntbDataDiffTstInnerVMin.SetRangeCheck(true);
            this.ntbDataDiffTstInnerVMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstInnerVMin.SetAutoFormat(true);
            this.ntbDataDiffTstInnerVMin.Location = new System.Drawing.Point(32, 56);
            this.ntbDataDiffTstInnerVMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstInnerVMin.Name = "ntbDataDiffTstInnerVMin";
            this.ntbDataDiffTstInnerVMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstInnerVMin.TabIndex = 9;
            this.ntbDataDiffTstInnerVMin.TabStop = false;
            this.ntbDataDiffTstInnerVMin.Tag = "XC";
            this.ntbDataDiffTstInnerVMin.Text = "-20";
            this.ntbDataDiffTstInnerVMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerVMin.ShowValue(-20L);
            this.ntbDataDiffTstInnerVMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstInnerVMax
            // 
            this.ntbDataDiffTstInnerVMax.Maximum = 0L;
            this.ntbDataDiffTstInnerVMax.Minimum = 0L;
            this.ntbDataDiffTstInnerVMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstInnerVMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstInnerVMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstInnerVMax.SetFormat("X4");
            this.ntbDataDiffTstInnerVMax.SetRangeCheck(true);
            this.ntbDataDiffTstInnerVMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstInnerVMax.SetAutoFormat(true);
            this.ntbDataDiffTstInnerVMax.Location = new System.Drawing.Point(76, 56);
            this.ntbDataDiffTstInnerVMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstInnerVMax.Name = "ntbDataDiffTstInnerVMax";
            this.ntbDataDiffTstInnerVMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstInnerVMax.TabIndex = 9;
            this.ntbDataDiffTstInnerVMax.TabStop = false;
            this.ntbDataDiffTstInnerVMax.Tag = "XC";
            this.ntbDataDiffTstInnerVMax.Text = "20";
            this.ntbDataDiffTstInnerVMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerVMax.ShowValue(20L);
            this.ntbDataDiffTstInnerVMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstTopV
            // 
            this.lbDataDiffTstTopV.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstTopV.AutoSize = true;
            this.lbDataDiffTstTopV.Location = new System.Drawing.Point(120, 60);
            this.lbDataDiffTstTopV.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstTopV.Name = "lbDataDiffTstTopV";
            this.lbDataDiffTstTopV.Size = new System.Drawing.Size(32, 12);
            this.lbDataDiffTstTopV.TabIndex = 19;
            this.lbDataDiffTstTopV.Text = "TopV";
            // 
            // ntbDataDiffTstTopVMin
            // 
            this.ntbDataDiffTstTopVMin.Maximum = 0L;
            this.ntbDataDiffTstTopVMin.Minimum = 0L;
            this.ntbDataDiffTstTopVMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstTopVMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstTopVMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstTopVMin.SetFormat("X4");
            this.ntbDataDiffTstTopVMin.SetRangeCheck(true);
            this.ntbDataDiffTstTopVMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstTopVMin.SetAutoFormat(true);
            this.ntbDataDiffTstTopVMin.Location = new System.Drawing.Point(156, 56);
            this.ntbDataDiffTstTopVMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstTopVMin.Name = "ntbDataDiffTstTopVMin";
            this.ntbDataDiffTstTopVMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstTopVMin.TabIndex = 20;
            this.ntbDataDiffTstTopVMin.TabStop = false;
            this.ntbDataDiffTstTopVMin.Tag = "XC";
            this.ntbDataDiffTstTopVMin.Text = "-20";
            this.ntbDataDiffTstTopVMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstTopVMin.ShowValue(-20L);
            this.ntbDataDiffTstTopVMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstTopVMax
            // 
            this.ntbDataDiffTstTopVMax.Maximum = 0L;
            this.ntbDataDiffTstTopVMax.Minimum = 0L;
            this.ntbDataDiffTstTopVMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstTopVMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstTopVMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstTopVMax.SetFormat("X4");
            this.ntbDataDiffTstTopVMax.SetRangeCheck(true);
            this.ntbDataDiffTstTopVMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstTopVMax.SetAutoFormat(true);
            this.ntbDataDiffTstTopVMax.Location = new System.Drawing.Point(200, 56);
            this.ntbDataDiffTstTopVMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstTopVMax.Name = "ntbDataDiffTstTopVMax";
            this.ntbDataDiffTstTopVMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstTopVMax.TabIndex = 20;
            this.ntbDataDiffTstTopVMax.TabStop = false;
            this.ntbDataDiffTstTopVMax.Tag = "XC";
            this.ntbDataDiffTstTopVMax.Text = "20";
            this.ntbDataDiffTstTopVMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstTopVMax.ShowValue(20L);
            this.ntbDataDiffTstTopVMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstBottomV
            // 
            this.lbDataDiffTstBottomV.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstBottomV.AutoSize = true;
            this.lbDataDiffTstBottomV.Location = new System.Drawing.Point(244, 60);
            this.lbDataDiffTstBottomV.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstBottomV.Name = "lbDataDiffTstBottomV";
            this.lbDataDiffTstBottomV.Size = new System.Drawing.Size(33, 12);
            this.lbDataDiffTstBottomV.TabIndex = 21;
            this.lbDataDiffTstBottomV.Text = "BtmV";
            // 
            // ntbDataDiffTstBottomVMin
            // 
            this.ntbDataDiffTstBottomVMin.Maximum = 0L;
            this.ntbDataDiffTstBottomVMin.Minimum = 0L;
            this.ntbDataDiffTstBottomVMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstBottomVMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstBottomVMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstBottomVMin.SetFormat("X4");
            this.ntbDataDiffTstBottomVMin.SetRangeCheck(true);
            this.ntbDataDiffTstBottomVMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstBottomVMin.SetAutoFormat(true);
            this.ntbDataDiffTstBottomVMin.Location = new System.Drawing.Point(281, 56);
            this.ntbDataDiffTstBottomVMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstBottomVMin.Name = "ntbDataDiffTstBottomVMin";
            this.ntbDataDiffTstBottomVMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstBottomVMin.TabIndex = 22;
            this.ntbDataDiffTstBottomVMin.TabStop = false;
            this.ntbDataDiffTstBottomVMin.Tag = "XC";
            this.ntbDataDiffTstBottomVMin.Text = "-20";
            this.ntbDataDiffTstBottomVMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomVMin.ShowValue(-20L);
            this.ntbDataDiffTstBottomVMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstBottomVMax
            // 
            this.ntbDataDiffTstBottomVMax.Maximum = 0L;
            this.ntbDataDiffTstBottomVMax.Minimum = 0L;
            this.ntbDataDiffTstBottomVMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstBottomVMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstBottomVMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstBottomVMax.SetFormat("X4");
            this.ntbDataDiffTstBottomVMax.SetRangeCheck(true);
            this.ntbDataDiffTstBottomVMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstBottomVMax.SetAutoFormat(true);
            this.ntbDataDiffTstBottomVMax.Location = new System.Drawing.Point(325, 56);
            this.ntbDataDiffTstBottomVMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstBottomVMax.Name = "ntbDataDiffTstBottomVMax";
            this.ntbDataDiffTstBottomVMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstBottomVMax.TabIndex = 22;
            this.ntbDataDiffTstBottomVMax.TabStop = false;
            this.ntbDataDiffTstBottomVMax.Tag = "XC";
            this.ntbDataDiffTstBottomVMax.Text = "20";
            this.ntbDataDiffTstBottomVMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomVMax.ShowValue(20L);
            this.ntbDataDiffTstBottomVMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstLeftV
            // 
            this.lbDataDiffTstLeftV.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstLeftV.AutoSize = true;
            this.lbDataDiffTstLeftV.Location = new System.Drawing.Point(369, 60);
            this.lbDataDiffTstLeftV.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstLeftV.Name = "lbDataDiffTstLeftV";
            this.lbDataDiffTstLeftV.Size = new System.Drawing.Size(24, 12);
            this.lbDataDiffTstLeftV.TabIndex = 23;
            this.lbDataDiffTstLeftV.Text = "LfV";
            // 
            // ntbDataDiffTstLeftVMin
            // 
            this.ntbDataDiffTstLeftVMin.Maximum = 0L;
            this.ntbDataDiffTstLeftVMin.Minimum = 0L;
            this.ntbDataDiffTstLeftVMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstLeftVMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstLeftVMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstLeftVMin.SetFormat("X4");
            this.ntbDataDiffTstLeftVMin.SetRangeCheck(true);
            this.ntbDataDiffTstLeftVMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstLeftVMin.SetAutoFormat(true);
            this.ntbDataDiffTstLeftVMin.Location = new System.Drawing.Point(397, 56);
            this.ntbDataDiffTstLeftVMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstLeftVMin.Name = "ntbDataDiffTstLeftVMin";
            this.ntbDataDiffTstLeftVMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstLeftVMin.TabIndex = 24;
            this.ntbDataDiffTstLeftVMin.TabStop = false;
            this.ntbDataDiffTstLeftVMin.Tag = "XC";
            this.ntbDataDiffTstLeftVMin.Text = "-20";
            this.ntbDataDiffTstLeftVMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftVMin.ShowValue(-20L);
            this.ntbDataDiffTstLeftVMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstLeftVMax
            // 
            this.ntbDataDiffTstLeftVMax.Maximum = 0L;
            this.ntbDataDiffTstLeftVMax.Minimum = 0L;
            this.ntbDataDiffTstLeftVMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstLeftVMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstLeftVMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstLeftVMax.SetFormat("X4");
            this.ntbDataDiffTstLeftVMax.SetRangeCheck(true);
            this.ntbDataDiffTstLeftVMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstLeftVMax.SetAutoFormat(true);
            this.ntbDataDiffTstLeftVMax.Location = new System.Drawing.Point(441, 56);
            this.ntbDataDiffTstLeftVMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstLeftVMax.Name = "ntbDataDiffTstLeftVMax";
            this.ntbDataDiffTstLeftVMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstLeftVMax.TabIndex = 24;
            this.ntbDataDiffTstLeftVMax.TabStop = false;
            this.ntbDataDiffTstLeftVMax.Tag = "XC";
            this.ntbDataDiffTstLeftVMax.Text = "20";
            this.ntbDataDiffTstLeftVMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftVMax.ShowValue(20L);
            this.ntbDataDiffTstLeftVMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // lbDataDiffTstRightV
            // 
            this.lbDataDiffTstRightV.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbDataDiffTstRightV.AutoSize = true;
            this.lbDataDiffTstRightV.Location = new System.Drawing.Point(485, 60);
            this.lbDataDiffTstRightV.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataDiffTstRightV.Name = "lbDataDiffTstRightV";
            this.lbDataDiffTstRightV.Size = new System.Drawing.Size(24, 12);
            this.lbDataDiffTstRightV.TabIndex = 25;
            this.lbDataDiffTstRightV.Text = "RtV";
            // 
            // ntbDataDiffTstRightVMin
            // 
            this.ntbDataDiffTstRightVMin.Maximum = 0L;
            this.ntbDataDiffTstRightVMin.Minimum = 0L;
            this.ntbDataDiffTstRightVMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstRightVMin.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstRightVMin.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstRightVMin.SetFormat("X4");
            this.ntbDataDiffTstRightVMin.SetRangeCheck(true);
            this.ntbDataDiffTstRightVMin.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstRightVMin.SetAutoFormat(true);
            this.ntbDataDiffTstRightVMin.Location = new System.Drawing.Point(513, 56);
            this.ntbDataDiffTstRightVMin.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstRightVMin.Name = "ntbDataDiffTstRightVMin";
            this.ntbDataDiffTstRightVMin.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstRightVMin.TabIndex = 26;
            this.ntbDataDiffTstRightVMin.TabStop = false;
            this.ntbDataDiffTstRightVMin.Tag = "XC";
            this.ntbDataDiffTstRightVMin.Text = "-20";
            this.ntbDataDiffTstRightVMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstRightVMin.ShowValue(-20L);
            this.ntbDataDiffTstRightVMin.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // ntbDataDiffTstRightVMax
            // 
            this.ntbDataDiffTstRightVMax.Maximum = 0L;
            this.ntbDataDiffTstRightVMax.Minimum = 0L;
            this.ntbDataDiffTstRightVMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstRightVMax.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstRightVMax.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstRightVMax.SetFormat("X4");
            this.ntbDataDiffTstRightVMax.SetRangeCheck(true);
            this.ntbDataDiffTstRightVMax.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstRightVMax.SetAutoFormat(true);
            this.ntbDataDiffTstRightVMax.Location = new System.Drawing.Point(557, 56);
            this.ntbDataDiffTstRightVMax.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstRightVMax.Name = "ntbDataDiffTstRightVMax";
            this.ntbDataDiffTstRightVMax.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstRightVMax.TabIndex = 26;
            this.ntbDataDiffTstRightVMax.TabStop = false;
            this.ntbDataDiffTstRightVMax.Tag = "XC";
            this.ntbDataDiffTstRightVMax.Text = "20";
            this.ntbDataDiffTstRightVMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstRightVMax.ShowValue(20L);
            this.ntbDataDiffTstRightVMax.TextChanged += new System.EventHandler(this.DataDiff_TextChanged);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tlpSinglePointTst, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(120, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 66.67F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(613, 127);
            this.tableLayoutPanel2.TabIndex = 59;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 11;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 318F));
            this.tableLayoutPanel1.Controls.Add(this.cbNoCornerChk, 9, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbEdgeNum, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSampleNum, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbDataDiffTstEdgeNum, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSampleNum, 6, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 84);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(613, 43);
            this.tableLayoutPanel1.TabIndex = 58;
            // 
            // cbNoCornerChk
            // 
            this.cbNoCornerChk.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbNoCornerChk.AutoSize = true;
            this.cbNoCornerChk.Location = new System.Drawing.Point(213, 13);
            this.cbNoCornerChk.Name = "cbNoCornerChk";
            this.cbNoCornerChk.Size = new System.Drawing.Size(79, 16);
            this.cbNoCornerChk.TabIndex = 29;
            this.cbNoCornerChk.TabStop = false;
            this.cbNoCornerChk.Text = "NoCor.Chk";
            this.cbNoCornerChk.UseVisualStyleBackColor = true;
            // 
            // lbEdgeNum
            // 
            this.lbEdgeNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbEdgeNum.AutoSize = true;
            this.lbEdgeNum.Location = new System.Drawing.Point(112, 15);
            this.lbEdgeNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbEdgeNum.Name = "lbEdgeNum";
            this.lbEdgeNum.Size = new System.Drawing.Size(52, 12);
            this.lbEdgeNum.TabIndex = 27;
            this.lbEdgeNum.Text = "EdgeNum";
            // 
            // lbSampleNum
            // 
            this.lbSampleNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbSampleNum.AutoSize = true;
            this.lbSampleNum.Location = new System.Drawing.Point(2, 15);
            this.lbSampleNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSampleNum.Name = "lbSampleNum";
            this.lbSampleNum.Size = new System.Drawing.Size(62, 12);
            this.lbSampleNum.TabIndex = 15;
            this.lbSampleNum.Text = "SampleNum";
            // 
            // ntbDataDiffTstEdgeNum
            // 
            this.ntbDataDiffTstEdgeNum.Maximum = 64L;
            this.ntbDataDiffTstEdgeNum.Minimum = 1L;
            this.ntbDataDiffTstEdgeNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbDataDiffTstEdgeNum.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbDataDiffTstEdgeNum.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbDataDiffTstEdgeNum.SetFormat("X4");
            this.ntbDataDiffTstEdgeNum.SetRangeCheck(true);
            this.ntbDataDiffTstEdgeNum.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbDataDiffTstEdgeNum.SetAutoFormat(true);
            this.ntbDataDiffTstEdgeNum.Location = new System.Drawing.Point(168, 11);
            this.ntbDataDiffTstEdgeNum.Margin = new System.Windows.Forms.Padding(2);
            this.ntbDataDiffTstEdgeNum.Name = "ntbDataDiffTstEdgeNum";
            this.ntbDataDiffTstEdgeNum.Size = new System.Drawing.Size(40, 21);
            this.ntbDataDiffTstEdgeNum.TabIndex = 28;
            this.ntbDataDiffTstEdgeNum.TabStop = false;
            this.ntbDataDiffTstEdgeNum.Tag = "XC";
            this.ntbDataDiffTstEdgeNum.Text = "4";
            this.ntbDataDiffTstEdgeNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbDataDiffTstEdgeNum.ShowValue(4L);
            // 
            // ntbSampleNum
            // 
            this.ntbSampleNum.Maximum = 64L;
            this.ntbSampleNum.Minimum = 1L;
            this.ntbSampleNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSampleNum.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbSampleNum.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSampleNum.SetFormat("X4");
            this.ntbSampleNum.SetRangeCheck(true);
            this.ntbSampleNum.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbSampleNum.SetAutoFormat(true);
            this.ntbSampleNum.Location = new System.Drawing.Point(68, 11);
            this.ntbSampleNum.Margin = new System.Windows.Forms.Padding(2);
            this.ntbSampleNum.Name = "ntbSampleNum";
            this.ntbSampleNum.Size = new System.Drawing.Size(40, 21);
            this.ntbSampleNum.TabIndex = 16;
            this.ntbSampleNum.TabStop = false;
            this.ntbSampleNum.Tag = "XC";
            this.ntbSampleNum.Text = "4";
            this.ntbSampleNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSampleNum.ShowValue(4L);
            // 
            // edtErrMsg
            // 
            this.edtErrMsg.ContainerControl = this;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.uctisSinglePointTst, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(733, 127);
            this.tableLayoutPanel3.TabIndex = 60;
            // 
            // uctisSinglePointTst
            // 
            this.uctisSinglePointTst.BackColor = System.Drawing.SystemColors.Control;
            this.uctisSinglePointTst.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uctisSinglePointTst.SetChecked(false);
            this.uctisSinglePointTst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uctisSinglePointTst.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.uctisSinglePointTst.SetCaption("Single Point Test");
            this.uctisSinglePointTst.Location = new System.Drawing.Point(0, 0);
            this.uctisSinglePointTst.Margin = new System.Windows.Forms.Padding(0);
            this.uctisSinglePointTst.Name = "uctisSinglePointTst";
            this.uctisSinglePointTst.SetReadOnly(false);
            this.uctisSinglePointTst.Size = new System.Drawing.Size(120, 127);
            this.uctisSinglePointTst.SetLogMode(LogMode.A);
            this.uctisSinglePointTst.TabIndex = 61;
            // 
            // UserControlSinglePointTestV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel3);
            this.Name = "UserControlSinglePointTestV2";
            this.Size = new System.Drawing.Size(733, 127);
            this.Load += new System.EventHandler(this.SinglePointTestPanel_Load);
            this.tlpSinglePointTst.ResumeLayout(false);
            this.tlpSinglePointTst.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtErrMsg)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpSinglePointTst;
        private System.Windows.Forms.Label lbDataDiffTstInnerH;
        private System.Windows.Forms.Label lbDataDiffTstTopH;
        private System.Windows.Forms.Label lbDataDiffTstBottomH;
        private System.Windows.Forms.Label lbDataDiffTstLeftH;
        private Firmware.Indicator ntbDataDiffTstLeftHMin;
        private Firmware.Indicator ntbDataDiffTstLeftHMax;
        private System.Windows.Forms.Label lbDataDiffTstRightH;
        private Firmware.Indicator ntbDataDiffTstRightHMin;
        private Firmware.Indicator ntbDataDiffTstRightHMax;
        private Firmware.Indicator ntbDataDiffTstInnerHMin;
        private Firmware.Indicator ntbDataDiffTstInnerHMax;
        private Firmware.Indicator ntbDataDiffTstTopHMin;
        private Firmware.Indicator ntbDataDiffTstTopHMax;
        private Firmware.Indicator ntbDataDiffTstBottomHMin;
        private Firmware.Indicator ntbDataDiffTstBottomHMax;
        private System.Windows.Forms.Label lbDataDiffTstInnerV;
        private Firmware.Indicator ntbDataDiffTstInnerVMin;
        private Firmware.Indicator ntbDataDiffTstInnerVMax;
        private System.Windows.Forms.Label lbDataDiffTstTopV;
        private Firmware.Indicator ntbDataDiffTstTopVMin;
        private Firmware.Indicator ntbDataDiffTstTopVMax;
        private System.Windows.Forms.Label lbDataDiffTstBottomV;
        private Firmware.Indicator ntbDataDiffTstBottomVMin;
        private Firmware.Indicator ntbDataDiffTstBottomVMax;
        private System.Windows.Forms.Label lbDataDiffTstLeftV;
        private Firmware.Indicator ntbDataDiffTstLeftVMin;
        private Firmware.Indicator ntbDataDiffTstLeftVMax;
        private System.Windows.Forms.Label lbDataDiffTstRightV;
        private Firmware.Indicator ntbDataDiffTstRightVMin;
        private Firmware.Indicator ntbDataDiffTstRightVMax;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ErrorProvider edtErrMsg;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Firmware.Indicator ntbDataDiffTstEdgeNum;
        private System.Windows.Forms.Label lbEdgeNum;
        private Firmware.Indicator ntbSampleNum;
        private System.Windows.Forms.Label lbSampleNum;
        private System.Windows.Forms.CheckBox cbNoCornerChk;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private CaptionedTextBox uctisSinglePointTst;
    }
}
