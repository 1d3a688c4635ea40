namespace SocketClient {
    using System;
	using System.Windows.Forms;
	using System.Drawing;

    partial class FormSocketClient {

        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.TextBox tbIp;
        public System.Windows.Forms.TextBox txtBoxPort;
        private System.Windows.Forms.RichTextBox rtbRxMsg;
        private System.Windows.Forms.RichTextBox rtbHistoryResponses;
        private System.Windows.Forms.RichTextBox rtbHistroryRequests;
        private System.Windows.Forms.RichTextBox rtbAckMsg;
        private System.Windows.Forms.Button buttonSendMessage;
        private System.Windows.Forms.ComboBox cmbBoxReq;
        private System.Windows.Forms.GroupBox groupBoxDbg;
        private System.Windows.Forms.Label lblStatus0;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblName1;
        private System.Windows.Forms.Label lblName2;
        private System.Windows.Forms.Label lbFGCode;
        private System.Windows.Forms.Label lbIpAddr;
        private System.Windows.Forms.Label lbIpPort;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.TextBox tbName1;
        public System.Windows.Forms.TextBox tbName2;
        public System.Windows.Forms.RichTextBox rtbTxMsg;
        public System.Windows.Forms.CheckBox cbLog;
        public System.Windows.Forms.CheckBox cbAutoConnect;
        public System.Windows.Forms.Timer timer10sAck;
        private System.Windows.Forms.Label lblId1;
        private System.Windows.Forms.Label lblId2;
        public System.Windows.Forms.TextBox tbId1;
        public System.Windows.Forms.TextBox tbId2;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Button btnDisconnect;
        private TableLayoutPanel tlpMain;
        private TableLayoutPanel tlpMainRow2;
        private TableLayoutPanel tlpMainRow1;
        public TextBox tbFgCode;
        private TableLayoutPanel tlpMainRow3;
        private Label lbIpAddrLocal;
        public TextBox txtBoxListenPort;
        private Button btnListen;
        private Button btnRelease;
        public TextBox tbIpLocal;
        private Label lbListenPort;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.buttonSendMessage = new System.Windows.Forms.Button();
            this.rtbTxMsg = new System.Windows.Forms.RichTextBox();
            this.rtbRxMsg = new System.Windows.Forms.RichTextBox();
            this.txtBoxPort = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.lblStatus0 = new System.Windows.Forms.Label();
            this.tbIp = new System.Windows.Forms.TextBox();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.lbIpAddr = new System.Windows.Forms.Label();
            this.lbIpPort = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.rtbHistoryResponses = new System.Windows.Forms.RichTextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.rtbHistroryRequests = new System.Windows.Forms.RichTextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.tbName1 = new System.Windows.Forms.TextBox();
            this.tbName2 = new System.Windows.Forms.TextBox();
            this.lblName1 = new System.Windows.Forms.Label();
            this.lblName2 = new System.Windows.Forms.Label();
            this.lbFGCode = new System.Windows.Forms.Label();
            this.cmbBoxReq = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBoxDbg = new System.Windows.Forms.GroupBox();
            this.rtbAckMsg = new System.Windows.Forms.RichTextBox();
            this.lblId1 = new System.Windows.Forms.Label();
            this.lblId2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tbFgCode = new System.Windows.Forms.TextBox();
            this.tbId1 = new System.Windows.Forms.TextBox();
            this.tbId2 = new System.Windows.Forms.TextBox();
            this.timer10sAck = new System.Windows.Forms.Timer(this.components);
            this.cbLog = new System.Windows.Forms.CheckBox();
            this.cbAutoConnect = new System.Windows.Forms.CheckBox();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMainRow3 = new System.Windows.Forms.TableLayoutPanel();
            this.lbIpAddrLocal = new System.Windows.Forms.Label();
            this.txtBoxListenPort = new System.Windows.Forms.TextBox();
            this.btnListen = new System.Windows.Forms.Button();
            this.btnRelease = new System.Windows.Forms.Button();
            this.tbIpLocal = new System.Windows.Forms.TextBox();
            this.lbListenPort = new System.Windows.Forms.Label();
            this.tlpMainRow5 = new System.Windows.Forms.TableLayoutPanel();
            this.tlpFtpUpload = new System.Windows.Forms.TableLayoutPanel();
            this.cbFtpLog = new System.Windows.Forms.CheckBox();
            this.lbLogFtpOk = new System.Windows.Forms.Label();
            this.tlpFtpLoad = new System.Windows.Forms.TableLayoutPanel();
            this.cbFtpInis = new System.Windows.Forms.CheckBox();
            this.lbInisFtpOk = new System.Windows.Forms.Label();
            this.tlpMainRow5L = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMainRow5Lin = new System.Windows.Forms.TableLayoutPanel();
            this.lbInisFtpAddr = new System.Windows.Forms.Label();
            this.lbInisFtpPath = new System.Windows.Forms.Label();
            this.lbInisFtpUsrName = new System.Windows.Forms.Label();
            this.lbInisFtpPassWd = new System.Windows.Forms.Label();
            this.tbInisFtpAddr = new System.Windows.Forms.TextBox();
            this.tbInisFtpPath = new System.Windows.Forms.TextBox();
            this.tbInisFtpUsrName = new System.Windows.Forms.TextBox();
            this.tbInisFtpPassWd = new System.Windows.Forms.TextBox();
            this.lbInisFtpPort = new System.Windows.Forms.Label();
            this.tbInisFtpPort = new System.Windows.Forms.TextBox();
            this.tlpMainRow5R = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMainRow5Rin = new System.Windows.Forms.TableLayoutPanel();
            this.lbLogFtpAddr = new System.Windows.Forms.Label();
            this.lbLogFtpPath = new System.Windows.Forms.Label();
            this.lbLogFtpUsrName = new System.Windows.Forms.Label();
            this.lbLogFtpPassWd = new System.Windows.Forms.Label();
            this.tbLogFtpAddr = new System.Windows.Forms.TextBox();
            this.tbLogFtpPath = new System.Windows.Forms.TextBox();
            this.tbLogFtpUsrName = new System.Windows.Forms.TextBox();
            this.tbLogFtpPassWd = new System.Windows.Forms.TextBox();
            this.lbLogFtpPort = new System.Windows.Forms.Label();
            this.tbLogFtpPort = new System.Windows.Forms.TextBox();
            this.cbUploadPathNameById = new System.Windows.Forms.CheckBox();
            this.tlpMainRow2 = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMainRow1 = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMainRow4 = new System.Windows.Forms.TableLayoutPanel();
            this.lbSyvotixVer = new System.Windows.Forms.Label();
            this.cmbTcpProtVer = new System.Windows.Forms.ComboBox();
            this.lbDummyFtpPath = new System.Windows.Forms.Label();
            this.tbDummyFtpPath = new System.Windows.Forms.TextBox();
            this.cbUseDummyPath = new System.Windows.Forms.CheckBox();
            this.groupBoxDbg.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.tlpMainRow3.SuspendLayout();
            this.tlpMainRow5.SuspendLayout();
            this.tlpFtpUpload.SuspendLayout();
            this.tlpFtpLoad.SuspendLayout();
            this.tlpMainRow5L.SuspendLayout();
            this.tlpMainRow5Lin.SuspendLayout();
            this.tlpMainRow5R.SuspendLayout();
            this.tlpMainRow5Rin.SuspendLayout();
            this.tlpMainRow2.SuspendLayout();
            this.tlpMainRow1.SuspendLayout();
            this.tlpMainRow4.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonSendMessage
            // 
            this.buttonSendMessage.Location = new System.Drawing.Point(408, 216);
            this.buttonSendMessage.Name = "buttonSendMessage";
            this.buttonSendMessage.Size = new System.Drawing.Size(120, 28);
            this.buttonSendMessage.TabIndex = 14;
            this.buttonSendMessage.Text = "Send Request";
            this.buttonSendMessage.Click += new System.EventHandler(this.ButtonSendMessageClick);
            // 
            // rtbTxMsg
            // 
            this.rtbTxMsg.Location = new System.Drawing.Point(8, 32);
            this.rtbTxMsg.Name = "rtbTxMsg";
            this.rtbTxMsg.Size = new System.Drawing.Size(180, 38);
            this.rtbTxMsg.TabIndex = 2;
            this.rtbTxMsg.Text = "";
            // 
            // rtbRxMsg
            // 
            this.rtbRxMsg.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.rtbRxMsg.Location = new System.Drawing.Point(8, 91);
            this.rtbRxMsg.Name = "rtbRxMsg";
            this.rtbRxMsg.ReadOnly = true;
            this.rtbRxMsg.Size = new System.Drawing.Size(180, 38);
            this.rtbRxMsg.TabIndex = 1;
            this.rtbRxMsg.Text = "";
            // 
            // txtBoxPort
            // 
            this.txtBoxPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtBoxPort.Location = new System.Drawing.Point(303, 8);
            this.txtBoxPort.Name = "txtBoxPort";
            this.txtBoxPort.Size = new System.Drawing.Size(60, 21);
            this.txtBoxPort.TabIndex = 4;
            this.txtBoxPort.Text = "9999";
            this.txtBoxPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnConnect.BackColor = System.Drawing.Color.Navy;
            this.btnConnect.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.btnConnect.ForeColor = System.Drawing.Color.Yellow;
            this.btnConnect.Location = new System.Drawing.Point(369, 7);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(124, 24);
            this.btnConnect.TabIndex = 5;
            this.btnConnect.Text = "Connect To Server";
            this.btnConnect.UseVisualStyleBackColor = false;
            this.btnConnect.Click += new System.EventHandler(this.btnConnectClick);
            // 
            // lblStatus0
            // 
            this.lblStatus0.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblStatus0.AutoSize = true;
            this.lblStatus0.Font = new System.Drawing.Font("Arial", 14F);
            this.lblStatus0.Location = new System.Drawing.Point(0, 8);
            this.lblStatus0.Margin = new System.Windows.Forms.Padding(0);
            this.lblStatus0.Name = "lblStatus0";
            this.lblStatus0.Size = new System.Drawing.Size(68, 22);
            this.lblStatus0.TabIndex = 21;
            this.lblStatus0.Text = "Status:";
            this.lblStatus0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbIp
            // 
            this.tbIp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tbIp.Location = new System.Drawing.Point(107, 8);
            this.tbIp.Name = "tbIp";
            this.tbIp.Size = new System.Drawing.Size(158, 21);
            this.tbIp.TabIndex = 3;
            this.tbIp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnDisconnect.BackColor = System.Drawing.Color.DarkRed;
            this.btnDisconnect.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.btnDisconnect.ForeColor = System.Drawing.Color.Yellow;
            this.btnDisconnect.Location = new System.Drawing.Point(499, 7);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Size = new System.Drawing.Size(76, 24);
            this.btnDisconnect.TabIndex = 6;
            this.btnDisconnect.Text = "Disconnet";
            this.btnDisconnect.UseVisualStyleBackColor = false;
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnectClick);
            // 
            // lbIpAddr
            // 
            this.lbIpAddr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbIpAddr.AutoSize = true;
            this.lbIpAddr.Location = new System.Drawing.Point(0, 11);
            this.lbIpAddr.Margin = new System.Windows.Forms.Padding(0);
            this.lbIpAddr.Name = "lbIpAddr";
            this.lbIpAddr.Size = new System.Drawing.Size(104, 15);
            this.lbIpAddr.TabIndex = 4;
            this.lbIpAddr.Text = "Server IP Address";
            // 
            // lbIpPort
            // 
            this.lbIpPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbIpPort.AutoSize = true;
            this.lbIpPort.Location = new System.Drawing.Point(271, 11);
            this.lbIpPort.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lbIpPort.Name = "lbIpPort";
            this.lbIpPort.Size = new System.Drawing.Size(29, 15);
            this.lbIpPort.TabIndex = 5;
            this.lbIpPort.Text = "Port";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(131, 15);
            this.label3.TabIndex = 8;
            this.label3.Text = "Response from Server";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 14);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(36, 15);
            this.label6.TabIndex = 16;
            this.label6.Text = "Send";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 194);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(179, 15);
            this.label7.TabIndex = 18;
            this.label7.Text = "History Responses from Server";
            // 
            // rtbHistoryResponses
            // 
            this.rtbHistoryResponses.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.rtbHistoryResponses.Location = new System.Drawing.Point(8, 214);
            this.rtbHistoryResponses.Name = "rtbHistoryResponses";
            this.rtbHistoryResponses.ReadOnly = true;
            this.rtbHistoryResponses.Size = new System.Drawing.Size(180, 152);
            this.rtbHistoryResponses.TabIndex = 17;
            this.rtbHistoryResponses.Text = "";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(204, 194);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(166, 15);
            this.label8.TabIndex = 20;
            this.label8.Text = "History of Requests to Server";
            // 
            // rtbHistroryRequests
            // 
            this.rtbHistroryRequests.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.rtbHistroryRequests.Location = new System.Drawing.Point(204, 214);
            this.rtbHistroryRequests.Name = "rtbHistroryRequests";
            this.rtbHistroryRequests.ReadOnly = true;
            this.rtbHistroryRequests.Size = new System.Drawing.Size(180, 152);
            this.rtbHistroryRequests.TabIndex = 19;
            this.rtbHistroryRequests.Text = "";
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblStatus.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblStatus.ForeColor = System.Drawing.Color.Red;
            this.lblStatus.Location = new System.Drawing.Point(71, 6);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(346, 26);
            this.lblStatus.TabIndex = 22;
            this.lblStatus.Text = "Not Connected";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbName1
            // 
            this.tbName1.Location = new System.Drawing.Point(256, 97);
            this.tbName1.Name = "tbName1";
            this.tbName1.Size = new System.Drawing.Size(280, 21);
            this.tbName1.TabIndex = 6;
            // 
            // tbName2
            // 
            this.tbName2.Location = new System.Drawing.Point(256, 121);
            this.tbName2.Name = "tbName2";
            this.tbName2.Size = new System.Drawing.Size(280, 21);
            this.tbName2.TabIndex = 6;
            // 
            // lblName1
            // 
            this.lblName1.AutoSize = true;
            this.lblName1.Location = new System.Drawing.Point(202, 100);
            this.lblName1.Name = "lblName1";
            this.lblName1.Size = new System.Drawing.Size(48, 15);
            this.lblName1.TabIndex = 5;
            this.lblName1.Text = "Name1";
            // 
            // lblName2
            // 
            this.lblName2.AutoSize = true;
            this.lblName2.Location = new System.Drawing.Point(202, 124);
            this.lblName2.Name = "lblName2";
            this.lblName2.Size = new System.Drawing.Size(48, 15);
            this.lblName2.TabIndex = 5;
            this.lblName2.Text = "Name2";
            // 
            // lbFGCode
            // 
            this.lbFGCode.AutoSize = true;
            this.lbFGCode.Location = new System.Drawing.Point(193, 28);
            this.lbFGCode.Name = "lbFGCode";
            this.lbFGCode.Size = new System.Drawing.Size(57, 15);
            this.lbFGCode.TabIndex = 5;
            this.lbFGCode.Text = "FG-Code";
            // 
            // cmbBoxReq
            // 
            this.cmbBoxReq.FormattingEnabled = true;
            this.cmbBoxReq.Items.AddRange(new object[] {
            "ICTPC,C,,",
            "ICTPRTR,C,,,1,TP1,0",
            "ICTPRTR,C,,,1,TP1,1",
            "ICTPRONOFF,C,,,1,TP1,ON",
            "ICTPRONOFF,C,,,1,TP1,OFF",
            "ICTPEVENT,C,,,1,TP1,0",
            "ICTPEVENT,C,,,1,TP1,1"});
            this.cmbBoxReq.Location = new System.Drawing.Point(202, 168);
            this.cmbBoxReq.Name = "cmbBoxReq";
            this.cmbBoxReq.Size = new System.Drawing.Size(334, 23);
            this.cmbBoxReq.TabIndex = 21;
            this.cmbBoxReq.SelectedIndexChanged += new System.EventHandler(this.cmbBoxReq_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(202, 148);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(132, 15);
            this.label4.TabIndex = 5;
            this.label4.Text = "Send Request Sample";
            // 
            // groupBoxDbg
            // 
            this.groupBoxDbg.Controls.Add(this.rtbTxMsg);
            this.groupBoxDbg.Controls.Add(this.lblName1);
            this.groupBoxDbg.Controls.Add(this.rtbAckMsg);
            this.groupBoxDbg.Controls.Add(this.lbFGCode);
            this.groupBoxDbg.Controls.Add(this.rtbRxMsg);
            this.groupBoxDbg.Controls.Add(this.lblId1);
            this.groupBoxDbg.Controls.Add(this.rtbHistroryRequests);
            this.groupBoxDbg.Controls.Add(this.label4);
            this.groupBoxDbg.Controls.Add(this.label8);
            this.groupBoxDbg.Controls.Add(this.lblName2);
            this.groupBoxDbg.Controls.Add(this.rtbHistoryResponses);
            this.groupBoxDbg.Controls.Add(this.lblId2);
            this.groupBoxDbg.Controls.Add(this.label7);
            this.groupBoxDbg.Controls.Add(this.label3);
            this.groupBoxDbg.Controls.Add(this.label5);
            this.groupBoxDbg.Controls.Add(this.buttonSendMessage);
            this.groupBoxDbg.Controls.Add(this.label6);
            this.groupBoxDbg.Controls.Add(this.cmbBoxReq);
            this.groupBoxDbg.Controls.Add(this.tbFgCode);
            this.groupBoxDbg.Controls.Add(this.tbName1);
            this.groupBoxDbg.Controls.Add(this.tbId1);
            this.groupBoxDbg.Controls.Add(this.tbName2);
            this.groupBoxDbg.Controls.Add(this.tbId2);
            this.groupBoxDbg.Location = new System.Drawing.Point(1, 376);
            this.groupBoxDbg.Name = "groupBoxDbg";
            this.groupBoxDbg.Size = new System.Drawing.Size(543, 376);
            this.groupBoxDbg.TabIndex = 22;
            this.groupBoxDbg.TabStop = false;
            // 
            // rtbAckMsg
            // 
            this.rtbAckMsg.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.rtbAckMsg.Location = new System.Drawing.Point(8, 151);
            this.rtbAckMsg.Name = "rtbAckMsg";
            this.rtbAckMsg.ReadOnly = true;
            this.rtbAckMsg.Size = new System.Drawing.Size(180, 38);
            this.rtbAckMsg.TabIndex = 1;
            this.rtbAckMsg.Text = "";
            // 
            // lblId1
            // 
            this.lblId1.AutoSize = true;
            this.lblId1.Location = new System.Drawing.Point(224, 52);
            this.lblId1.Name = "lblId1";
            this.lblId1.Size = new System.Drawing.Size(26, 15);
            this.lblId1.TabIndex = 5;
            this.lblId1.Text = "ID1";
            // 
            // lblId2
            // 
            this.lblId2.AutoSize = true;
            this.lblId2.Location = new System.Drawing.Point(224, 76);
            this.lblId2.Name = "lblId2";
            this.lblId2.Size = new System.Drawing.Size(26, 15);
            this.lblId2.TabIndex = 5;
            this.lblId2.Text = "ID2";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 133);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 15);
            this.label5.TabIndex = 8;
            this.label5.Text = "Ack Message";
            // 
            // tbFgCode
            // 
            this.tbFgCode.Location = new System.Drawing.Point(256, 25);
            this.tbFgCode.Name = "tbFgCode";
            this.tbFgCode.Size = new System.Drawing.Size(280, 21);
            this.tbFgCode.TabIndex = 6;
            // 
            // tbId1
            // 
            this.tbId1.Location = new System.Drawing.Point(256, 49);
            this.tbId1.Name = "tbId1";
            this.tbId1.Size = new System.Drawing.Size(280, 21);
            this.tbId1.TabIndex = 6;
            // 
            // tbId2
            // 
            this.tbId2.Location = new System.Drawing.Point(256, 73);
            this.tbId2.Name = "tbId2";
            this.tbId2.Size = new System.Drawing.Size(280, 21);
            this.tbId2.TabIndex = 6;
            // 
            // timer10sAck
            // 
            this.timer10sAck.Interval = 1;
            this.timer10sAck.Tick += new System.EventHandler(this.timer10sAck_Tick);
            // 
            // cbLog
            // 
            this.cbLog.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbLog.AutoSize = true;
            this.cbLog.Location = new System.Drawing.Point(423, 9);
            this.cbLog.Name = "cbLog";
            this.cbLog.Size = new System.Drawing.Size(47, 19);
            this.cbLog.TabIndex = 1;
            this.cbLog.Text = "Log";
            this.cbLog.UseVisualStyleBackColor = true;
            // 
            // cbAutoConnect
            // 
            this.cbAutoConnect.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbAutoConnect.AutoSize = true;
            this.cbAutoConnect.Checked = true;
            this.cbAutoConnect.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAutoConnect.Location = new System.Drawing.Point(476, 9);
            this.cbAutoConnect.Name = "cbAutoConnect";
            this.cbAutoConnect.Size = new System.Drawing.Size(99, 19);
            this.cbAutoConnect.TabIndex = 2;
            this.cbAutoConnect.Text = "Auto Connect";
            this.cbAutoConnect.UseVisualStyleBackColor = true;
            this.cbAutoConnect.CheckedChanged += new System.EventHandler(this.chkBoxAutoConnect_CheckedChanged);
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.tlpMainRow3, 0, 2);
            this.tlpMain.Controls.Add(this.tlpMainRow5, 0, 4);
            this.tlpMain.Controls.Add(this.tlpMainRow2, 0, 1);
            this.tlpMain.Controls.Add(this.tlpMainRow1, 0, 0);
            this.tlpMain.Controls.Add(this.tlpMainRow4, 0, 3);
            this.tlpMain.Location = new System.Drawing.Point(1, 2);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 5;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(578, 368);
            this.tlpMain.TabIndex = 24;
            // 
            // tlpMainRow3
            // 
            this.tlpMainRow3.ColumnCount = 6;
            this.tlpMainRow3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow3.Controls.Add(this.lbIpAddrLocal, 0, 0);
            this.tlpMainRow3.Controls.Add(this.txtBoxListenPort, 3, 0);
            this.tlpMainRow3.Controls.Add(this.btnListen, 4, 0);
            this.tlpMainRow3.Controls.Add(this.btnRelease, 5, 0);
            this.tlpMainRow3.Controls.Add(this.tbIpLocal, 1, 0);
            this.tlpMainRow3.Controls.Add(this.lbListenPort, 2, 0);
            this.tlpMainRow3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainRow3.Location = new System.Drawing.Point(0, 76);
            this.tlpMainRow3.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMainRow3.Name = "tlpMainRow3";
            this.tlpMainRow3.RowCount = 1;
            this.tlpMainRow3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow3.Size = new System.Drawing.Size(578, 38);
            this.tlpMainRow3.TabIndex = 25;
            // 
            // lbIpAddrLocal
            // 
            this.lbIpAddrLocal.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbIpAddrLocal.AutoSize = true;
            this.lbIpAddrLocal.Location = new System.Drawing.Point(0, 11);
            this.lbIpAddrLocal.Margin = new System.Windows.Forms.Padding(0);
            this.lbIpAddrLocal.Name = "lbIpAddrLocal";
            this.lbIpAddrLocal.Size = new System.Drawing.Size(105, 15);
            this.lbIpAddrLocal.TabIndex = 4;
            this.lbIpAddrLocal.Text = "Local  IP  Address";
            // 
            // txtBoxListenPort
            // 
            this.txtBoxListenPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtBoxListenPort.Location = new System.Drawing.Point(303, 8);
            this.txtBoxListenPort.Name = "txtBoxListenPort";
            this.txtBoxListenPort.Size = new System.Drawing.Size(60, 21);
            this.txtBoxListenPort.TabIndex = 4;
            this.txtBoxListenPort.Text = "9999";
            this.txtBoxListenPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnListen
            // 
            this.btnListen.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnListen.BackColor = System.Drawing.Color.Navy;
            this.btnListen.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.btnListen.ForeColor = System.Drawing.Color.Yellow;
            this.btnListen.Location = new System.Drawing.Point(369, 7);
            this.btnListen.Name = "btnListen";
            this.btnListen.Size = new System.Drawing.Size(124, 24);
            this.btnListen.TabIndex = 5;
            this.btnListen.Text = "Listen";
            this.btnListen.UseVisualStyleBackColor = false;
            this.btnListen.Click += new System.EventHandler(this.btnListen_Click);
            // 
            // btnRelease
            // 
            this.btnRelease.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnRelease.BackColor = System.Drawing.Color.DarkRed;
            this.btnRelease.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.btnRelease.ForeColor = System.Drawing.Color.Yellow;
            this.btnRelease.Location = new System.Drawing.Point(499, 7);
            this.btnRelease.Name = "btnRelease";
            this.btnRelease.Size = new System.Drawing.Size(76, 24);
            this.btnRelease.TabIndex = 6;
            this.btnRelease.Text = "Disconnet";
            this.btnRelease.UseVisualStyleBackColor = false;
            this.btnRelease.Click += new System.EventHandler(this.btnRelease_Click);
            // 
            // tbIpLocal
            // 
            this.tbIpLocal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tbIpLocal.Location = new System.Drawing.Point(108, 8);
            this.tbIpLocal.Name = "tbIpLocal";
            this.tbIpLocal.Size = new System.Drawing.Size(157, 21);
            this.tbIpLocal.TabIndex = 3;
            this.tbIpLocal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbListenPort
            // 
            this.lbListenPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbListenPort.AutoSize = true;
            this.lbListenPort.Location = new System.Drawing.Point(271, 11);
            this.lbListenPort.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lbListenPort.Name = "lbListenPort";
            this.lbListenPort.Size = new System.Drawing.Size(29, 15);
            this.lbListenPort.TabIndex = 5;
            this.lbListenPort.Text = "Port";
            // 
            // tlpMainRow5
            // 
            this.tlpMainRow5.ColumnCount = 2;
            this.tlpMainRow5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.07692F));
            this.tlpMainRow5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.92308F));
            this.tlpMainRow5.Controls.Add(this.tlpFtpUpload, 1, 0);
            this.tlpMainRow5.Controls.Add(this.tlpFtpLoad, 0, 0);
            this.tlpMainRow5.Controls.Add(this.cbUploadPathNameById, 1, 1);
            this.tlpMainRow5.Controls.Add(this.tlpMainRow5R, 1, 3);
            this.tlpMainRow5.Controls.Add(this.tlpMainRow5L, 0, 3);
            this.tlpMainRow5.Controls.Add(this.cbUseDummyPath, 1, 2);
            this.tlpMainRow5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainRow5.Location = new System.Drawing.Point(3, 155);
            this.tlpMainRow5.Name = "tlpMainRow5";
            this.tlpMainRow5.RowCount = 4;
            this.tlpMainRow5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMainRow5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpMainRow5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 135F));
            this.tlpMainRow5.Size = new System.Drawing.Size(572, 210);
            this.tlpMainRow5.TabIndex = 27;
            // 
            // tlpFtpUpload
            // 
            this.tlpFtpUpload.ColumnCount = 2;
            this.tlpFtpUpload.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFtpUpload.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpFtpUpload.Controls.Add(this.cbFtpLog, 0, 0);
            this.tlpFtpUpload.Controls.Add(this.lbLogFtpOk, 1, 0);
            this.tlpFtpUpload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpFtpUpload.Location = new System.Drawing.Point(275, 0);
            this.tlpFtpUpload.Margin = new System.Windows.Forms.Padding(0);
            this.tlpFtpUpload.Name = "tlpFtpUpload";
            this.tlpFtpUpload.RowCount = 1;
            this.tlpFtpUpload.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpFtpUpload.Size = new System.Drawing.Size(297, 27);
            this.tlpFtpUpload.TabIndex = 21;
            // 
            // cbFtpLog
            // 
            this.cbFtpLog.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbFtpLog.AutoSize = true;
            this.cbFtpLog.Location = new System.Drawing.Point(3, 4);
            this.cbFtpLog.Name = "cbFtpLog";
            this.cbFtpLog.Size = new System.Drawing.Size(162, 19);
            this.cbFtpLog.TabIndex = 20;
            this.cbFtpLog.Text = "Save testing files via FTP";
            this.cbFtpLog.UseVisualStyleBackColor = true;
            // 
            // lbLogFtpOk
            // 
            this.lbLogFtpOk.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbLogFtpOk.BackColor = System.Drawing.Color.Red;
            this.lbLogFtpOk.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbLogFtpOk.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLogFtpOk.Location = new System.Drawing.Point(171, 3);
            this.lbLogFtpOk.Name = "lbLogFtpOk";
            this.lbLogFtpOk.Size = new System.Drawing.Size(50, 21);
            this.lbLogFtpOk.TabIndex = 21;
            this.lbLogFtpOk.Text = "NG";
            this.lbLogFtpOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tlpFtpLoad
            // 
            this.tlpFtpLoad.ColumnCount = 2;
            this.tlpFtpLoad.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFtpLoad.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpFtpLoad.Controls.Add(this.cbFtpInis, 0, 0);
            this.tlpFtpLoad.Controls.Add(this.lbInisFtpOk, 1, 0);
            this.tlpFtpLoad.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpFtpLoad.Location = new System.Drawing.Point(0, 0);
            this.tlpFtpLoad.Margin = new System.Windows.Forms.Padding(0);
            this.tlpFtpLoad.Name = "tlpFtpLoad";
            this.tlpFtpLoad.RowCount = 1;
            this.tlpFtpLoad.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpFtpLoad.Size = new System.Drawing.Size(275, 27);
            this.tlpFtpLoad.TabIndex = 21;
            // 
            // cbFtpInis
            // 
            this.cbFtpInis.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbFtpInis.AutoSize = true;
            this.cbFtpInis.Location = new System.Drawing.Point(3, 4);
            this.cbFtpInis.Name = "cbFtpInis";
            this.cbFtpInis.Size = new System.Drawing.Size(139, 19);
            this.cbFtpInis.TabIndex = 20;
            this.cbFtpInis.Text = "Load inis file via FTP";
            this.cbFtpInis.UseVisualStyleBackColor = true;
            // 
            // lbInisFtpOk
            // 
            this.lbInisFtpOk.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbInisFtpOk.BackColor = System.Drawing.Color.Red;
            this.lbInisFtpOk.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbInisFtpOk.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbInisFtpOk.Location = new System.Drawing.Point(148, 3);
            this.lbInisFtpOk.Name = "lbInisFtpOk";
            this.lbInisFtpOk.Size = new System.Drawing.Size(50, 21);
            this.lbInisFtpOk.TabIndex = 21;
            this.lbInisFtpOk.Text = "NG";
            this.lbInisFtpOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tlpMainRow5L
            // 
            this.tlpMainRow5L.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Outset;
            this.tlpMainRow5L.ColumnCount = 1;
            this.tlpMainRow5L.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow5L.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMainRow5L.Controls.Add(this.tlpMainRow5Lin, 0, 0);
            this.tlpMainRow5L.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainRow5L.Location = new System.Drawing.Point(3, 78);
            this.tlpMainRow5L.Name = "tlpMainRow5L";
            this.tlpMainRow5L.RowCount = 1;
            this.tlpMainRow5L.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5L.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5L.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5L.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5L.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5L.Size = new System.Drawing.Size(269, 129);
            this.tlpMainRow5L.TabIndex = 0;
            // 
            // tlpMainRow5Lin
            // 
            this.tlpMainRow5Lin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpMainRow5Lin.ColumnCount = 4;
            this.tlpMainRow5Lin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow5Lin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tlpMainRow5Lin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow5Lin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMainRow5Lin.Controls.Add(this.lbInisFtpAddr, 0, 0);
            this.tlpMainRow5Lin.Controls.Add(this.lbInisFtpPath, 0, 1);
            this.tlpMainRow5Lin.Controls.Add(this.lbInisFtpUsrName, 0, 2);
            this.tlpMainRow5Lin.Controls.Add(this.lbInisFtpPassWd, 0, 3);
            this.tlpMainRow5Lin.Controls.Add(this.tbInisFtpAddr, 1, 0);
            this.tlpMainRow5Lin.Controls.Add(this.tbInisFtpPath, 1, 1);
            this.tlpMainRow5Lin.Controls.Add(this.tbInisFtpUsrName, 1, 2);
            this.tlpMainRow5Lin.Controls.Add(this.tbInisFtpPassWd, 1, 3);
            this.tlpMainRow5Lin.Controls.Add(this.lbInisFtpPort, 2, 0);
            this.tlpMainRow5Lin.Controls.Add(this.tbInisFtpPort, 3, 0);
            this.tlpMainRow5Lin.Location = new System.Drawing.Point(5, 5);
            this.tlpMainRow5Lin.Name = "tlpMainRow5Lin";
            this.tlpMainRow5Lin.RowCount = 4;
            this.tlpMainRow5Lin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMainRow5Lin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMainRow5Lin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMainRow5Lin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMainRow5Lin.Size = new System.Drawing.Size(259, 94);
            this.tlpMainRow5Lin.TabIndex = 0;
            // 
            // lbInisFtpAddr
            // 
            this.lbInisFtpAddr.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbInisFtpAddr.AutoSize = true;
            this.lbInisFtpAddr.Location = new System.Drawing.Point(3, 4);
            this.lbInisFtpAddr.Name = "lbInisFtpAddr";
            this.lbInisFtpAddr.Size = new System.Drawing.Size(53, 15);
            this.lbInisFtpAddr.TabIndex = 1;
            this.lbInisFtpAddr.Text = "Address";
            this.lbInisFtpAddr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbInisFtpPath
            // 
            this.lbInisFtpPath.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbInisFtpPath.AutoSize = true;
            this.lbInisFtpPath.Location = new System.Drawing.Point(24, 27);
            this.lbInisFtpPath.Name = "lbInisFtpPath";
            this.lbInisFtpPath.Size = new System.Drawing.Size(32, 15);
            this.lbInisFtpPath.TabIndex = 1;
            this.lbInisFtpPath.Text = "Path";
            this.lbInisFtpPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbInisFtpUsrName
            // 
            this.lbInisFtpUsrName.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbInisFtpUsrName.AutoSize = true;
            this.lbInisFtpUsrName.Location = new System.Drawing.Point(22, 50);
            this.lbInisFtpUsrName.Name = "lbInisFtpUsrName";
            this.lbInisFtpUsrName.Size = new System.Drawing.Size(34, 15);
            this.lbInisFtpUsrName.TabIndex = 1;
            this.lbInisFtpUsrName.Text = "User";
            this.lbInisFtpUsrName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbInisFtpPassWd
            // 
            this.lbInisFtpPassWd.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbInisFtpPassWd.AutoSize = true;
            this.lbInisFtpPassWd.Location = new System.Drawing.Point(20, 74);
            this.lbInisFtpPassWd.Name = "lbInisFtpPassWd";
            this.lbInisFtpPassWd.Size = new System.Drawing.Size(36, 15);
            this.lbInisFtpPassWd.TabIndex = 1;
            this.lbInisFtpPassWd.Text = "Pass";
            this.lbInisFtpPassWd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbInisFtpAddr
            // 
            this.tbInisFtpAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tbInisFtpAddr.Location = new System.Drawing.Point(62, 3);
            this.tbInisFtpAddr.Name = "tbInisFtpAddr";
            this.tbInisFtpAddr.Size = new System.Drawing.Size(117, 21);
            this.tbInisFtpAddr.TabIndex = 11;
            this.tbInisFtpAddr.Text = "10.193.124.62";
            this.tbInisFtpAddr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbInisFtpPath
            // 
            this.tbInisFtpPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tlpMainRow5Lin.SetColumnSpan(this.tbInisFtpPath, 3);
            this.tbInisFtpPath.Location = new System.Drawing.Point(62, 26);
            this.tbInisFtpPath.Name = "tbInisFtpPath";
            this.tbInisFtpPath.Size = new System.Drawing.Size(194, 21);
            this.tbInisFtpPath.TabIndex = 13;
            this.tbInisFtpPath.Text = "/inis";
            this.tbInisFtpPath.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbInisFtpUsrName
            // 
            this.tbInisFtpUsrName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tlpMainRow5Lin.SetColumnSpan(this.tbInisFtpUsrName, 3);
            this.tbInisFtpUsrName.Location = new System.Drawing.Point(62, 49);
            this.tbInisFtpUsrName.Name = "tbInisFtpUsrName";
            this.tbInisFtpUsrName.Size = new System.Drawing.Size(194, 21);
            this.tbInisFtpUsrName.TabIndex = 14;
            this.tbInisFtpUsrName.Text = "username";
            this.tbInisFtpUsrName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbInisFtpPassWd
            // 
            this.tbInisFtpPassWd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tlpMainRow5Lin.SetColumnSpan(this.tbInisFtpPassWd, 3);
            this.tbInisFtpPassWd.Location = new System.Drawing.Point(62, 72);
            this.tbInisFtpPassWd.Name = "tbInisFtpPassWd";
            this.tbInisFtpPassWd.Size = new System.Drawing.Size(194, 21);
            this.tbInisFtpPassWd.TabIndex = 15;
            this.tbInisFtpPassWd.Text = "password";
            this.tbInisFtpPassWd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbInisFtpPort
            // 
            this.lbInisFtpPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbInisFtpPort.AutoSize = true;
            this.lbInisFtpPort.Location = new System.Drawing.Point(185, 4);
            this.lbInisFtpPort.Name = "lbInisFtpPort";
            this.lbInisFtpPort.Size = new System.Drawing.Size(29, 15);
            this.lbInisFtpPort.TabIndex = 1;
            this.lbInisFtpPort.Text = "Port";
            // 
            // tbInisFtpPort
            // 
            this.tbInisFtpPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tbInisFtpPort.Location = new System.Drawing.Point(220, 3);
            this.tbInisFtpPort.Name = "tbInisFtpPort";
            this.tbInisFtpPort.Size = new System.Drawing.Size(36, 21);
            this.tbInisFtpPort.TabIndex = 12;
            this.tbInisFtpPort.Text = "21";
            this.tbInisFtpPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tlpMainRow5R
            // 
            this.tlpMainRow5R.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Outset;
            this.tlpMainRow5R.ColumnCount = 1;
            this.tlpMainRow5R.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow5R.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMainRow5R.Controls.Add(this.tlpMainRow5Rin, 0, 0);
            this.tlpMainRow5R.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainRow5R.Location = new System.Drawing.Point(278, 78);
            this.tlpMainRow5R.Name = "tlpMainRow5R";
            this.tlpMainRow5R.RowCount = 1;
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tlpMainRow5R.Size = new System.Drawing.Size(291, 129);
            this.tlpMainRow5R.TabIndex = 0;
            // 
            // tlpMainRow5Rin
            // 
            this.tlpMainRow5Rin.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpMainRow5Rin.ColumnCount = 4;
            this.tlpMainRow5Rin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow5Rin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tlpMainRow5Rin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow5Rin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpMainRow5Rin.Controls.Add(this.lbLogFtpAddr, 0, 0);
            this.tlpMainRow5Rin.Controls.Add(this.lbLogFtpPath, 0, 1);
            this.tlpMainRow5Rin.Controls.Add(this.tbLogFtpAddr, 1, 0);
            this.tlpMainRow5Rin.Controls.Add(this.tbLogFtpPath, 1, 1);
            this.tlpMainRow5Rin.Controls.Add(this.lbLogFtpPort, 2, 0);
            this.tlpMainRow5Rin.Controls.Add(this.tbLogFtpPort, 3, 0);
            this.tlpMainRow5Rin.Controls.Add(this.lbLogFtpPassWd, 0, 4);
            this.tlpMainRow5Rin.Controls.Add(this.tbLogFtpPassWd, 1, 4);
            this.tlpMainRow5Rin.Controls.Add(this.lbLogFtpUsrName, 0, 3);
            this.tlpMainRow5Rin.Controls.Add(this.tbLogFtpUsrName, 1, 3);
            this.tlpMainRow5Rin.Controls.Add(this.lbDummyFtpPath, 0, 2);
            this.tlpMainRow5Rin.Controls.Add(this.tbDummyFtpPath, 1, 2);
            this.tlpMainRow5Rin.Location = new System.Drawing.Point(5, 5);
            this.tlpMainRow5Rin.Name = "tlpMainRow5Rin";
            this.tlpMainRow5Rin.RowCount = 5;
            this.tlpMainRow5Rin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 26.80412F));
            this.tlpMainRow5Rin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 23.65591F));
            this.tlpMainRow5Rin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 26.88172F));
            this.tlpMainRow5Rin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 22.58064F));
            this.tlpMainRow5Rin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpMainRow5Rin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMainRow5Rin.Size = new System.Drawing.Size(281, 119);
            this.tlpMainRow5Rin.TabIndex = 0;
            // 
            // lbLogFtpAddr
            // 
            this.lbLogFtpAddr.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbLogFtpAddr.AutoSize = true;
            this.lbLogFtpAddr.Location = new System.Drawing.Point(28, 5);
            this.lbLogFtpAddr.Name = "lbLogFtpAddr";
            this.lbLogFtpAddr.Size = new System.Drawing.Size(53, 15);
            this.lbLogFtpAddr.TabIndex = 1;
            this.lbLogFtpAddr.Text = "Address";
            this.lbLogFtpAddr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbLogFtpPath
            // 
            this.lbLogFtpPath.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbLogFtpPath.AutoSize = true;
            this.lbLogFtpPath.Location = new System.Drawing.Point(49, 28);
            this.lbLogFtpPath.Name = "lbLogFtpPath";
            this.lbLogFtpPath.Size = new System.Drawing.Size(32, 15);
            this.lbLogFtpPath.TabIndex = 1;
            this.lbLogFtpPath.Text = "Path";
            this.lbLogFtpPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbLogFtpUsrName
            // 
            this.lbLogFtpUsrName.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbLogFtpUsrName.AutoSize = true;
            this.lbLogFtpUsrName.Location = new System.Drawing.Point(47, 75);
            this.lbLogFtpUsrName.Name = "lbLogFtpUsrName";
            this.lbLogFtpUsrName.Size = new System.Drawing.Size(34, 15);
            this.lbLogFtpUsrName.TabIndex = 1;
            this.lbLogFtpUsrName.Text = "User";
            this.lbLogFtpUsrName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbLogFtpPassWd
            // 
            this.lbLogFtpPassWd.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbLogFtpPassWd.AutoSize = true;
            this.lbLogFtpPassWd.Location = new System.Drawing.Point(45, 98);
            this.lbLogFtpPassWd.Name = "lbLogFtpPassWd";
            this.lbLogFtpPassWd.Size = new System.Drawing.Size(36, 15);
            this.lbLogFtpPassWd.TabIndex = 1;
            this.lbLogFtpPassWd.Text = "Pass";
            this.lbLogFtpPassWd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbLogFtpAddr
            // 
            this.tbLogFtpAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tbLogFtpAddr.Location = new System.Drawing.Point(87, 3);
            this.tbLogFtpAddr.Name = "tbLogFtpAddr";
            this.tbLogFtpAddr.Size = new System.Drawing.Size(115, 21);
            this.tbLogFtpAddr.TabIndex = 21;
            this.tbLogFtpAddr.Text = "10.192.1.60";
            this.tbLogFtpAddr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbLogFtpPath
            // 
            this.tbLogFtpPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tlpMainRow5Rin.SetColumnSpan(this.tbLogFtpPath, 3);
            this.tbLogFtpPath.Location = new System.Drawing.Point(87, 28);
            this.tbLogFtpPath.Name = "tbLogFtpPath";
            this.tbLogFtpPath.Size = new System.Drawing.Size(191, 21);
            this.tbLogFtpPath.TabIndex = 23;
            this.tbLogFtpPath.Text = "/data";
            this.tbLogFtpPath.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbLogFtpUsrName
            // 
            this.tbLogFtpUsrName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tlpMainRow5Rin.SetColumnSpan(this.tbLogFtpUsrName, 3);
            this.tbLogFtpUsrName.Location = new System.Drawing.Point(87, 75);
            this.tbLogFtpUsrName.Name = "tbLogFtpUsrName";
            this.tbLogFtpUsrName.Size = new System.Drawing.Size(191, 21);
            this.tbLogFtpUsrName.TabIndex = 24;
            this.tbLogFtpUsrName.Text = "username";
            this.tbLogFtpUsrName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbLogFtpPassWd
            // 
            this.tbLogFtpPassWd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tlpMainRow5Rin.SetColumnSpan(this.tbLogFtpPassWd, 3);
            this.tbLogFtpPassWd.Location = new System.Drawing.Point(87, 96);
            this.tbLogFtpPassWd.Name = "tbLogFtpPassWd";
            this.tbLogFtpPassWd.Size = new System.Drawing.Size(191, 21);
            this.tbLogFtpPassWd.TabIndex = 25;
            this.tbLogFtpPassWd.Text = "password";
            this.tbLogFtpPassWd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbLogFtpPort
            // 
            this.lbLogFtpPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbLogFtpPort.AutoSize = true;
            this.lbLogFtpPort.Location = new System.Drawing.Point(208, 5);
            this.lbLogFtpPort.Name = "lbLogFtpPort";
            this.lbLogFtpPort.Size = new System.Drawing.Size(29, 15);
            this.lbLogFtpPort.TabIndex = 1;
            this.lbLogFtpPort.Text = "Port";
            // 
            // tbLogFtpPort
            // 
            this.tbLogFtpPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tbLogFtpPort.Location = new System.Drawing.Point(243, 3);
            this.tbLogFtpPort.Name = "tbLogFtpPort";
            this.tbLogFtpPort.Size = new System.Drawing.Size(35, 21);
            this.tbLogFtpPort.TabIndex = 22;
            this.tbLogFtpPort.Text = "21";
            this.tbLogFtpPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cbUploadPathNameById
            // 
            this.cbUploadPathNameById.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbUploadPathNameById.AutoSize = true;
            this.cbUploadPathNameById.Location = new System.Drawing.Point(278, 30);
            this.cbUploadPathNameById.Name = "cbUploadPathNameById";
            this.cbUploadPathNameById.Size = new System.Drawing.Size(158, 18);
            this.cbUploadPathNameById.TabIndex = 22;
            this.cbUploadPathNameById.Text = "Upload path name by ID";
            this.cbUploadPathNameById.UseVisualStyleBackColor = true;
            // 
            // tlpMainRow2
            // 
            this.tlpMainRow2.ColumnCount = 6;
            this.tlpMainRow2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow2.Controls.Add(this.lbIpAddr, 0, 0);
            this.tlpMainRow2.Controls.Add(this.txtBoxPort, 3, 0);
            this.tlpMainRow2.Controls.Add(this.btnConnect, 4, 0);
            this.tlpMainRow2.Controls.Add(this.btnDisconnect, 5, 0);
            this.tlpMainRow2.Controls.Add(this.tbIp, 1, 0);
            this.tlpMainRow2.Controls.Add(this.lbIpPort, 2, 0);
            this.tlpMainRow2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainRow2.Location = new System.Drawing.Point(0, 38);
            this.tlpMainRow2.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMainRow2.Name = "tlpMainRow2";
            this.tlpMainRow2.RowCount = 1;
            this.tlpMainRow2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow2.Size = new System.Drawing.Size(578, 38);
            this.tlpMainRow2.TabIndex = 24;
            // 
            // tlpMainRow1
            // 
            this.tlpMainRow1.ColumnCount = 4;
            this.tlpMainRow1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow1.Controls.Add(this.cbAutoConnect, 3, 0);
            this.tlpMainRow1.Controls.Add(this.cbLog, 2, 0);
            this.tlpMainRow1.Controls.Add(this.lblStatus0, 0, 0);
            this.tlpMainRow1.Controls.Add(this.lblStatus, 1, 0);
            this.tlpMainRow1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainRow1.Location = new System.Drawing.Point(0, 0);
            this.tlpMainRow1.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMainRow1.Name = "tlpMainRow1";
            this.tlpMainRow1.RowCount = 1;
            this.tlpMainRow1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow1.Size = new System.Drawing.Size(578, 38);
            this.tlpMainRow1.TabIndex = 24;
            // 
            // tlpMainRow4
            // 
            this.tlpMainRow4.ColumnCount = 2;
            this.tlpMainRow4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainRow4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow4.Controls.Add(this.lbSyvotixVer, 0, 0);
            this.tlpMainRow4.Controls.Add(this.cmbTcpProtVer, 1, 0);
            this.tlpMainRow4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainRow4.Location = new System.Drawing.Point(3, 117);
            this.tlpMainRow4.Name = "tlpMainRow4";
            this.tlpMainRow4.RowCount = 1;
            this.tlpMainRow4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainRow4.Size = new System.Drawing.Size(572, 32);
            this.tlpMainRow4.TabIndex = 25;
            // 
            // lbSyvotixVer
            // 
            this.lbSyvotixVer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbSyvotixVer.AutoSize = true;
            this.lbSyvotixVer.Location = new System.Drawing.Point(0, 8);
            this.lbSyvotixVer.Margin = new System.Windows.Forms.Padding(0);
            this.lbSyvotixVer.Name = "lbSyvotixVer";
            this.lbSyvotixVer.Size = new System.Drawing.Size(123, 15);
            this.lbSyvotixVer.TabIndex = 4;
            this.lbSyvotixVer.Text = "TCP Protocol Version";
            // 
            // cmbTcpProtVer
            // 
            this.cmbTcpProtVer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTcpProtVer.FormattingEnabled = true;
            this.cmbTcpProtVer.Items.AddRange(new object[] {
            " B3  v1.0.2018",
            " B8  v1.5.2018",
            " B3  IXLATIX",
            " B8  CellTest"});
            this.cmbTcpProtVer.Location = new System.Drawing.Point(126, 3);
            this.cmbTcpProtVer.Name = "cmbTcpProtVer";
            this.cmbTcpProtVer.Size = new System.Drawing.Size(125, 23);
            this.cmbTcpProtVer.TabIndex = 8;
            this.cmbTcpProtVer.SelectedIndexChanged += new System.EventHandler(this.cmbTcpProtVer_SelectedIndexChanged);
            // 
            // lbDummyFtpPath
            // 
            this.lbDummyFtpPath.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDummyFtpPath.AutoSize = true;
            this.lbDummyFtpPath.Location = new System.Drawing.Point(3, 52);
            this.lbDummyFtpPath.Name = "lbDummyFtpPath";
            this.lbDummyFtpPath.Size = new System.Drawing.Size(78, 15);
            this.lbDummyFtpPath.TabIndex = 26;
            this.lbDummyFtpPath.Text = "Dummy Path";
            // 
            // tbDummyFtpPath
            // 
            this.tbDummyFtpPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.tlpMainRow5Rin.SetColumnSpan(this.tbDummyFtpPath, 3);
            this.tbDummyFtpPath.Location = new System.Drawing.Point(87, 50);
            this.tbDummyFtpPath.Name = "tbDummyFtpPath";
            this.tbDummyFtpPath.Size = new System.Drawing.Size(191, 21);
            this.tbDummyFtpPath.TabIndex = 27;
            this.tbDummyFtpPath.Text = "/data/dummy";
            this.tbDummyFtpPath.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cbUseDummyPath
            // 
            this.cbUseDummyPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbUseDummyPath.AutoSize = true;
            this.cbUseDummyPath.Location = new System.Drawing.Point(278, 54);
            this.cbUseDummyPath.Name = "cbUseDummyPath";
            this.cbUseDummyPath.Size = new System.Drawing.Size(120, 18);
            this.cbUseDummyPath.TabIndex = 23;
            this.cbUseDummyPath.Text = "Use dummy path";
            this.cbUseDummyPath.UseVisualStyleBackColor = true;
            // 
            // FormSocketClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(582, 373);
            this.Controls.Add(this.tlpMain);
            this.Controls.Add(this.groupBoxDbg);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimumSize = new System.Drawing.Size(552, 125);
            this.Name = "FormSocketClient";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Socket Client";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SocketClient_FormClosing);
            this.Load += new System.EventHandler(this.SocketClient_Load);
            this.groupBoxDbg.ResumeLayout(false);
            this.groupBoxDbg.PerformLayout();
            this.tlpMain.ResumeLayout(false);
            this.tlpMainRow3.ResumeLayout(false);
            this.tlpMainRow3.PerformLayout();
            this.tlpMainRow5.ResumeLayout(false);
            this.tlpMainRow5.PerformLayout();
            this.tlpFtpUpload.ResumeLayout(false);
            this.tlpFtpUpload.PerformLayout();
            this.tlpFtpLoad.ResumeLayout(false);
            this.tlpFtpLoad.PerformLayout();
            this.tlpMainRow5L.ResumeLayout(false);
            this.tlpMainRow5Lin.ResumeLayout(false);
            this.tlpMainRow5Lin.PerformLayout();
            this.tlpMainRow5R.ResumeLayout(false);
            this.tlpMainRow5Rin.ResumeLayout(false);
            this.tlpMainRow5Rin.PerformLayout();
            this.tlpMainRow2.ResumeLayout(false);
            this.tlpMainRow2.PerformLayout();
            this.tlpMainRow1.ResumeLayout(false);
            this.tlpMainRow1.PerformLayout();
            this.tlpMainRow4.ResumeLayout(false);
            this.tlpMainRow4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lbInisFtpAddr;
        private System.Windows.Forms.Label lbInisFtpPath;
        private System.Windows.Forms.Label lbInisFtpUsrName;
        private System.Windows.Forms.Label lbInisFtpPassWd;
        public System.Windows.Forms.TextBox tbInisFtpAddr;
        public System.Windows.Forms.TextBox tbInisFtpPath;
        public System.Windows.Forms.TextBox tbInisFtpUsrName;
        public System.Windows.Forms.TextBox tbInisFtpPassWd;
        private System.Windows.Forms.Label lbInisFtpPort;
        public System.Windows.Forms.TextBox tbInisFtpPort;
        private TableLayoutPanel tlpMainRow5;
        private TableLayoutPanel tlpMainRow5L;
        private TableLayoutPanel tlpMainRow5Lin;
        private TableLayoutPanel tlpMainRow5R;
        private TableLayoutPanel tlpMainRow5Rin;
        private Label lbLogFtpAddr;
        private Label lbLogFtpPath;
        private Label lbLogFtpUsrName;
        private Label lbLogFtpPassWd;
        public TextBox tbLogFtpAddr;
        public TextBox tbLogFtpPath;
        public TextBox tbLogFtpUsrName;
        public TextBox tbLogFtpPassWd;
        private Label lbLogFtpPort;
        public TextBox tbLogFtpPort;
        private TableLayoutPanel tlpFtpUpload;
        public CheckBox cbFtpLog;
        private Label lbLogFtpOk;
        private TableLayoutPanel tlpFtpLoad;
        public CheckBox cbFtpInis;
        private Label lbInisFtpOk;
        private TableLayoutPanel tlpMainRow4;
        private Label lbSyvotixVer;
        public ComboBox cmbTcpProtVer;
        public CheckBox cbUploadPathNameById;
        private Label lbDummyFtpPath;
        public TextBox tbDummyFtpPath;
        public CheckBox cbUseDummyPath;
    }
}
