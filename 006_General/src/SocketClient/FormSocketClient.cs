/*
 * Runs a TCP endpoint whose role depends on the protocol selected in cmbTcpProtVer. Indexes 0 and
 * 1 act as a client exchanging STX/ETX-framed text, index 2 as a client exchanging binary packets,
 * and index 3 as a listening server for CellTest frames from up to MAX_CLIENTS peers. Socket
 * callbacks run on I/O threads and hand received data to the UI thread with Invoke. There
 * SYVOTIX_Trans, SYVOTIX_Ixlatix or SYVOTIX_CellTest turns it into an acknowledgement that is sent
 * back, and outcomes are forwarded to the window in MainFormWnd through WmMsg.SndMsg. Text
 * requests from outside are queued and sent one at a time. timer10sAck handles reconnecting,
 * keep-alive and FTP checks, while _timerDoAck carries out follow-up steps toward the main form
 * after each acknowledgement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using General.CSharp;

namespace SocketClient {
    public partial class FormSocketClient : Form {
        /// <summary>
        /// Pass count for the readiness wait in RetrieveReceivedEventData that runs when an ON
        /// response arrives.
        /// </summary>
        private const int SYVOTIX_WAIT_DEVICE_READY_TIMES = 10;

        /// <summary>
        /// Set true only when a CellTest RunTest command starts a test. It is cleared in the
        /// constructor, on load and on closing.
        /// </summary>
        public bool RunByRemoteControl { get; set; }

        /// <summary>
        /// Written by outside code. It is copied into every protocol object, polled by the
        /// ON-response wait loop, and cleared by DoAction when it sends Run, so the next true value
        /// means the main form has finished that run.
        /// </summary>
        public bool MainFormRdy = false;
        /// <summary>
        /// Set by UpdStatus in client mode and by ServerAspectUpdStatus in listen mode.
        /// timer10sAck_Tick uses it to choose between reconnecting and sending a keep-alive.
        /// </summary>
        public bool Connected = false;
        /// <summary>
        /// MainFormRun, MainFormRst and MainFormClose are copied from a protocol object after an
        /// acknowledged message. DoAction consumes Run and Close on its next tick.
        /// </summary>
        public bool MainFormRun = false;
        public bool MainFormRst = false;
        public bool EngMode = false;
        public bool MainFormClose = false;
        /// <summary>
        /// Passed unchanged into each SYVOTIX_Ixlatix instance. Only outside code sets it.
        /// </summary>
        public string status;
        /// <summary>
        /// Target window for every WmMsg.SndMsg notification. It stays zero until outside code
        /// assigns it.
        /// </summary>
        public IntPtr MainFormWnd = IntPtr.Zero;
        
        /// <summary>
        /// Write-only setter. When it is called off the UI thread, the change is marshalled with
        /// Invoke, and any exception Invoke raises is swallowed, so setting it never throws.
        /// </summary>
        private bool TimerEnable { //決定TCP的Timer是否開啟
            set {
                if(this.InvokeRequired)
                {
                    try
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            timer10sAck.Enabled = value;
                        }));
                    }
                    catch { }
                }
                else
                    timer10sAck.Enabled = value;
            }
        }
        /// <summary>
        /// Pending text requests. The head is the request in flight. ThdTcpSndMsg sends only when
        /// its item is the only one. TcpGetAckMsg removes the head on a matching reply and sends
        /// the next.
        /// </summary>
        private Queue<string> _tcpSnd = new Queue<string>();
        /// <summary>
        /// 20-tick UI timer created stopped in the constructor. It is started after each processed
        /// acknowledgement and runs DoAction until DoAction stops it.
        /// </summary>
        private System.Windows.Forms.Timer _timerDoAck = null;
        /// <summary>
        /// m_result and m_pfnCallBack hold the most recent receive and its callback. Every Wait*
        /// call overwrites both.
        /// </summary>
        private System.IAsyncResult m_result;//非同步存取
        private AsyncCallback m_pfnCallBack;
        /// <summary>
        /// Shared by both roles: the connected socket in client mode, and the listening socket in
        /// listen mode.
        /// </summary>
        private Socket m_clientSocket;
        private byte[] m_dataBuffer = new byte[10];
        /// <summary>
        /// Copied into each protocol object and read back after it processes a message.
        /// ClientSndMsg restarts _sw only while this is 0. It is reset to 0 on connect and after
        /// acknowledged replies.
        /// </summary>
        private int AckNgCnt = 0;
        /// <summary>
        /// Set after DoAction sends Run. A later tick that finds MainFormRdy true clears it and
        /// sends the two follow-up packets.
        /// </summary>
        private bool checkReady = false;
        /// <summary>
        /// Restarted on a send when AckNgCnt is 0. It is reset on a matching reply, and on connect
        /// it is stopped and then reset by UpdStatus.
        /// </summary>
        private Stopwatch _sw = null;
        /// <summary>
        /// Text of the last sent request, used to decide whether a reply matches it. An empty value
        /// accepts any reply; UpdStatus sets it to "" on connect.
        /// </summary>
        private string _ackTxtCtn;
        /// <summary>
        /// Snapshot of an FTP text box's contents. TxtBoxTrim_Validated compares against it to
        /// decide whether the FTP servers need to be queried again.
        /// </summary>
        private string _ftpTxtBox;
        const int MAX_CLIENTS = 10;
        private int m_cltCnt = 0; //目前有幾個Dog連線?
        /// <summary>
        /// In listen mode, each accepted connection fills the next free slot of m_wkSocket. When a
        /// client closes, its slot is removed by shifting the later entries down, so slots
        /// 0..m_cltCnt-1 stay filled.
        /// </summary>
        private RichTextBox rtbHistoryClient;
        private Socket[] m_wkSocket = new Socket[MAX_CLIENTS];
        /// <summary>
        /// The most recently accepted client. All CellTest replies and result packets are sent to
        /// this socket.
        /// </summary>
        private Socket currentClientSkt;

        /// <summary>
        /// Order matters. InitializeComponent must create the controls before handlers are
        /// attached. CharLst must exist before any receive begins. _sw must exist before UpdStatus
        /// or ClientSndMsg can run.
        /// </summary>
        public FormSocketClient() {
            InitializeComponent();

            // Main form always starts up at the primary monitor.
            StartPosition = FormStartPosition.Manual;
            // The Manual start position set just above is needed because the designer's
            // CenterScreen would otherwise override this Location.
            this.Location = Screen.PrimaryScreen.WorkingArea.Location;

            CharLst = new List<char>();
            btnDisconnect.Enabled = false;
            buttonSendMessage.Enabled = false;
            // The polling timer stays off until the first UpdStatus call enables it.
            TimerEnable = false;
            RunByRemoteControl = false;
            FormBorderStyle = FormBorderStyle.Sizable;
            // Wheel events on both combos are marked handled, so scrolling over them cannot change
            // the selected request or protocol.
            cmbBoxReq.MouseWheel += new MouseEventHandler(Menu_MouseWheel);
            cmbTcpProtVer.MouseWheel += new MouseEventHandler(Menu_MouseWheel);
            cbFtpInis.CheckedChanged += new EventHandler(cbFtpInis_CheckedChanged);
            cbFtpLog.CheckedChanged += new EventHandler(cbFtpLog_CheckedChanged);
            lbInisFtpOk.Click += new EventHandler(FtpQuery_Click);
            lbLogFtpOk.Click += new EventHandler(FtpQuery_Click);
            // All ten FTP boxes share three handlers: take a snapshot on focus, validate on Enter,
            // then trim and re-query on Validated if the text changed.
            foreach (TextBox t in new[] { tbInisFtpAddr, tbInisFtpPort, tbInisFtpPath, tbInisFtpUsrName, tbInisFtpPassWd,
                                          tbLogFtpAddr, tbLogFtpPort, tbLogFtpPath, tbLogFtpUsrName, tbLogFtpPassWd }) {
                t.Enter += new EventHandler(TxtBox_Enter);
                t.KeyDown += new KeyEventHandler(TxtBox_KeyDn);
                t.Validated += new EventHandler(TxtBoxTrim_Validated);
            }

            if (EngMode)
                FormBorderStyle = FormBorderStyle.Sizable;
            // Turns off the cross-thread check, so control access from socket callback threads
            // does not throw. Most UI updates are still marshalled through Invoke.
            CheckForIllegalCrossThreadCalls = false;
            tbIpLocal.Text = GetLocalIP();
            _sw = new Stopwatch();
            // Created stopped. Only RetrieveReceivedEventByte and RetrieveReceivedEventData start
            // it.
            _timerDoAck = new System.Windows.Forms.Timer() { Enabled = false, Interval = 20 };
            _timerDoAck.Tick += new EventHandler(DoAction);
        }

        
        /// <summary>
        /// On load, the minimum size is fixed to the laid-out size, and listening starts
        /// immediately when the CellTest protocol is selected.
        /// </summary>
        private void SocketClient_Load(object sender, EventArgs e) {

            // The constructor made the border sizable, so this is the floor that keeps the window
            // from shrinking below its laid-out size.
            this.MinimumSize = new System.Drawing.Size(this.Width, this.Height);
            RunByRemoteControl = false;
            // Start listening if protocol is SYVOTIX CellTest.
            if (cmbTcpProtVer.SelectedIndex == 3)
                btnListen_Click(null, null);
        }

        /// <summary>
        /// Closes the sockets for the current role, stops polling, and then cancels the close so
        /// the form is only hidden and the instance survives. The main form is told with
        /// TcpUnChecked.
        /// </summary>
        private void SocketClient_FormClosing(object sender, FormClosingEventArgs e) {
            if (cmbTcpProtVer.SelectedIndex == 3)
                btnRelease_Click(null, null);
            else btnDisconnectClick(null, null);
            TimerEnable = false;
            RunByRemoteControl = false;
            e.Cancel = true;
            this.Hide();
            WmMsg.SndMsg(MainFormWnd, string.Format("SYVOTIX_Trans={0}", SYVOTIX_Trans.cmdTp.TcpUnChecked), true);
        }

        /// <summary>
        /// WinForms delivers wheel events as HandledMouseEventArgs. Setting Handled stops the combo
        /// from changing its selection.
        /// </summary>
        private void Menu_MouseWheel(object sender, MouseEventArgs e) {
            ((HandledMouseEventArgs)e).Handled = true;
        }

        /// <summary>
        /// Records the text as it was on entering the box.
        /// </summary>
        private void TxtBox_Enter(object sender, EventArgs e) {
            if (!(sender is TextBox t)) return;
            _ftpTxtBox = t.Text;
        }

        /// <summary>
        /// KeyDown fires before the keystroke edits the text, so the snapshot holds the text as it
        /// was before the latest key. Enter forces validation, which raises Validated.
        /// </summary>
        private void TxtBox_KeyDn(object sender, KeyEventArgs e) {
            if (!(sender is TextBox t)) return;
            if (e.KeyCode == Keys.Return)
                this.Validate();
            else
                _ftpTxtBox = t.Text;
        }

        /// <summary>
        /// Returns early if the text still equals the snapshot. Otherwise it trims, takes a new
        /// snapshot and starts an FTP re-query on a new thread.
        /// </summary>
        private void TxtBoxTrim_Validated(object sender, EventArgs e) {
            if (!(sender is TextBox t) || t.Text == _ftpTxtBox) return;
            t.Text = t.Text.Trim();
            _ftpTxtBox = t.Text;
            FtpQuery_Click(null, null);
        }

        /// <summary>
        /// The main form receives TcpIpSave only when the connect attempt succeeded.
        /// </summary>
        private void btnConnectClick(object sender, EventArgs e) {
            ServerConnect();
            if (Connected)
                WmMsg.SndMsg(MainFormWnd, string.Format("SYVOTIX_Trans={0}", SYVOTIX_Trans.cmdTp.TcpIpSave), true);
        }

        /// <summary>
        /// A blank IP or port shows a message without trying to connect. A bad address, bad port
        /// number or failed connect is caught and leaves the form Not Connected. When logging is
        /// on, the resulting status is logged whether the attempt succeeded or not.
        /// </summary>
        private void ServerConnect() {
            lblStatus.Text = "";
            if (tbIp.Text == "" || txtBoxPort.Text == "") {
                UpdStatus(false);
                MessageBox.Show("IP Address and Port Number are required to connect to the Server !");
            } else {
                try {
                    // Disables Disconnect and Send and resets the timer state before the attempt,
                    // so a failure leaves a consistent Not Connected state.
                    UpdStatus(false);
                    m_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    IPAddress ipAddress = IPAddress.Parse(tbIp.Text);
                    int portNum = System.Convert.ToInt32(txtBoxPort.Text);
                    IPEndPoint remoteEndPoint = new IPEndPoint(ipAddress, portNum);
                    // Connect blocks the calling thread (the UI thread when called from a handler
                    // or timer tick) until it succeeds or fails.
                    m_clientSocket?.Connect(remoteEndPoint);
                    if (m_clientSocket.Connected) {
                        UpdStatus(true);
                        // IXLATIX (index 2) uses binary frames. The others use STX/ETX text.
                        if (cmbTcpProtVer.SelectedIndex == 2)
                            WaitForByte();
                        else
                            WaitForData();
                    }
                } catch {
                    UpdStatus(false);
                }
                if (cbLog.Checked) {
                    string strMsg = DateTime.Now.ToString("HH:mm:ss.ff") + " : " + lblStatus.Text + "\r\n" + "====================\r\n";
                    LogFunction(strMsg, "LogSocket.txt");
                }
            }
        }

        /// <summary>
        /// Sends directly, outside the _tcpSnd queue.
        /// </summary>
        private void ButtonSendMessageClick(object sender, EventArgs e) {
            ClientSndMsg(m_clientSocket, rtbTxMsg.Text);
        }
        
        /// <summary>
        /// Entry point for outside code. It does nothing for protocol indexes 2 and 3. Example:
        /// three quick calls put three items in the queue, but only the first call sends, because
        /// the count is 1 only then. The other two wait for TcpGetAckMsg to send them after
        /// matching replies.
        /// </summary>
        public void ThdTcpSndMsg() {
            if (cmbTcpProtVer.SelectedIndex == 2 || cmbTcpProtVer.SelectedIndex == 3) return;
            _tcpSnd.Enqueue(rtbTxMsg.Text);
            if (_tcpSnd.Count == 1) {
                if (this.InvokeRequired)
                    this.Invoke(new MethodInvoker(() => {
                        ClientSndMsg(m_clientSocket, rtbTxMsg.Text);
                    }));
                else
                    ClientSndMsg(m_clientSocket, rtbTxMsg.Text);
            }
        }

        /// <summary>
        /// Sends through SendMsg, then records the request for reply matching, clears the last
        /// response and appends the request to the history.
        /// </summary>
        private void ClientSndMsg(Socket skt, string strMsg) {
            SendMsg(skt, strMsg);
            // While a NG count is pending, the stopwatch keeps running from the earlier send.
            if (AckNgCnt == 0)
                _sw.Restart();
            _ackTxtCtn = strMsg;
            rtbRxMsg.Clear();
            rtbHistroryRequests.Text += strMsg + "\r\n--------------------\r\n";
            rtbHistroryRequests.SelectionStart = rtbHistroryRequests.Text.Length;
            rtbHistroryRequests.ScrollToCaret();
        }

        /// <summary>
        /// Reads byte index 4 as the packet length and prints only that many bytes. Example: a
        /// 128-byte buffer with byte 4 equal to 10 yields 10 "XX " groups, 30 characters. Null
        /// returns "". A non-null array needs at least 5 bytes.
        /// </summary>
        public string ToHexString(byte[] bytes) {
            if (bytes == null)
                return "";
            string hex = string.Empty;
            int count = bytes.Length;
            // If the length byte is not smaller than the array length, the whole array is printed.
            if (bytes[4] < bytes.Length)
                count = bytes[4];    

            if (bytes != null) {
                var c = new StringBuilder();
                for (int i = 0; i < count; i++) {
                    c.Append(bytes[i].ToString("X2") + " ");
                }
                hex = c.ToString();
            }

            return hex;
        }

        /// <summary>
        /// Marshals packet handling to the UI thread, blocking the I/O callback until it finishes.
        /// </summary>
        private void ThdTcpGetAckByte(byte[] data) {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(() => {
                    TcpGetAckByte(data);
                }));
            else
                TcpGetAckByte(data);
        }

        /// <summary>
        /// A null socket sends nothing. A SocketException is swallowed, so a failed send leaves no
        /// trace.
        /// </summary>
        private void SendByte(Socket skt, byte[] strMsg) {
            try {
                skt?.Send(strMsg);
            }
            catch (SocketException) { }
        }

        /// <summary>
        /// Handles one binary packet. SYVOTIX_Ixlatix is seeded with the current form state.
        /// ClientResps builds the acknowledgement and sets the command type and flags, which are
        /// then copied back to the form. _timerDoAck then lets DoAction act on them. This path
        /// writes the log whether or not cbLog is checked.
        /// </summary>
        private void RetrieveReceivedEventByte(byte[] data) {
            rtbHistoryResponses.Text += ToHexString(data) + "\n--------------------\n";
            rtbHistoryResponses.SelectionStart = rtbHistoryResponses.Text.Length;
            rtbHistoryResponses.ScrollToCaret();

            string strMsg = DateTime.Now.ToString("HH:mm:ss.ff") +
                            " : " + lblStatus.Text + "\n" +
                           "(S) " + ToHexString(data);

            SYVOTIX_Ixlatix s = new SYVOTIX_Ixlatix
            {
                ProtocolVer = cmbTcpProtVer.Text,
                Name1 = tbName1.Text,
                Name2 = tbName2.Text,
                SyvotixAckNgCnt = AckNgCnt,
                MainFormRdy = MainFormRdy,
                status = status
            };

            byte[] ackMsg = s.ClientResps(data);
            // Only a QR-code command updates the ID boxes: Id1 comes from the packet, and Id2 is
            // cleared.
            if (s.CmdType == SYVOTIX_Ixlatix.ScSubCmd.SC_SUB_CMD_QR_CODE) {
                tbId1.Text = s.Id1;
                strMsg += "\nId1: " + s.Id1 + "====================\n";
                tbId2.Text = "";
            }
            
            lblStatus.Text = s.DispMsg;
            rtbAckMsg.Text = ToHexString(ackMsg);

            if (ackMsg != null)
                SendByte(m_clientSocket, ackMsg);
            AckNgCnt = s.SyvotixAckNgCnt;
            // A null ack appears as "(A) " followed by an empty hex string, because ToHexString
            // returns "" for null.
            strMsg += "\n(A) " + ToHexString(ackMsg) ?? "null";
            strMsg += " (" + lblStatus.Text + ")\n====================\n";
            LogFunction(strMsg, "LogSocket.txt");

            AckNgCnt = 0;
            MainFormRun = s.MainFormRun;
            MainFormRst = s.MainFormRst;
            MainFormClose = s.MainFormClose;
            _timerDoAck.Start();
        }

        private void TcpGetAckByte(byte[] data) {
            RetrieveReceivedEventByte(data);
        }
        
        /// <summary>
        /// Runs on an I/O thread. The whole 128-byte buffer is passed on as one packet, and
        /// ToHexString trims it by its length byte. Any exception ends the receive loop silently,
        /// because the next WaitForByte is skipped.
        /// </summary>
        private void OnByteReceived(System.IAsyncResult asyn) {
            try {
                SocketPacketIxlaTix theSockId = (SocketPacketIxlaTix)asyn.AsyncState;
                int iRx;
                iRx = theSockId.ThisSocket.EndReceive(asyn);
                // A read of 0 bytes means the other end has closed: no packet, and no next wait.
                if (iRx == 0) return;

                if(cbLog.Checked) {
                    string prefix = string.Format("{0:HH:mm:ss.ff} ", DateTime.Now);
                    string str = prefix;
                    // Logs the buffer's full capacity, not the count of bytes actually received.
                    str += "Len: " + theSockId.DataBuffer.Length.ToString() + ToHexString(theSockId.DataBuffer) + Environment.NewLine;
                    LogFunction(str, "LogSocket.txt");
                }

                string txt = ToHexString(theSockId.DataBuffer);
                // Invoke blocks this callback thread until the UI has shown the packet.
                this.Invoke(new MethodInvoker(() => {
                    rtbRxMsg.Text = txt;
                    rtbRxMsg.SelectionStart = rtbRxMsg.Text.Length;
                    rtbRxMsg.ScrollToCaret();
                }));

                ThdTcpGetAckByte(theSockId.DataBuffer);
                WaitForByte();
            }
            catch { }
        }
        
        /// <summary>
        /// A new packet object is created for each receive, so two callbacks never share a buffer.
        /// If BeginReceive fails, the error is swallowed and no receive is left pending.
        /// </summary>
        private void WaitForByte() {
            try {
                // Each wait names its own receive handler, so a switch of protocol is received
                // by the handler that reads its packet.
                m_pfnCallBack = new AsyncCallback(OnByteReceived);
                SocketPacketIxlaTix theSockId = new SocketPacketIxlaTix();
                theSockId.ThisSocket = m_clientSocket;
                m_result = m_clientSocket.BeginReceive(theSockId.DataBuffer, 0, theSockId.DataBuffer.Length, SocketFlags.None, m_pfnCallBack, theSockId);
            }
            catch { }
        }

        /// <summary>
        /// Index 2 goes to the binary reader. Otherwise the read uses SocketPacket's 1-byte buffer,
        /// so each callback delivers a single byte.
        /// </summary>
        private void WaitForData() {
            if (cmbTcpProtVer.SelectedIndex == 2) {
                WaitForByte();
            } else {
                try {
                    m_pfnCallBack = new AsyncCallback(OnDataReceived);
                    SocketPacket theSockId = new SocketPacket();
                    theSockId.ThisSocket = m_clientSocket;
                    m_result = m_clientSocket.BeginReceive(theSockId.DataBuffer, 0, theSockId.DataBuffer.Length, SocketFlags.None, m_pfnCallBack, theSockId);
                }
                catch { }
            }
        }

        /// <summary>
        /// Collects characters across one-byte receives until a frame completes. It is cleared
        /// whenever an STX arrives and after each complete frame.
        /// </summary>
        private List<char> CharLst;

        /// <summary>
        /// Decodes each received byte and appends it to CharLst, then extracts a message once both
        /// STX and ETX are present.
        /// </summary>
        private void OnDataReceived(System.IAsyncResult asyn) {
            try {
                SocketPacket theSockId = (SocketPacket)asyn.AsyncState;
                int iRx;
                iRx = theSockId.ThisSocket.EndReceive(asyn);
                // A read of 0 bytes means the other end has closed: no byte, and no next wait.
                if (iRx == 0) return;

                // One extra slot is allocated, but only charLen characters are copied out below.
                char[] chars = new char[iRx + 1];
                System.Text.Decoder d = System.Text.Encoding.UTF8.GetDecoder();
                int charLen = d.GetChars(theSockId.DataBuffer, 0, iRx, chars, 0);
                // An STX anywhere in this chunk discards any partial frame collected so far.
                if (Array.IndexOf(chars, '\u0002') >= 0)
                    CharLst.Clear();
                char[] newArray = new char[charLen];
                Array.Copy(chars, newArray, charLen);
                CharLst.AddRange(newArray);
                char[] allChars = CharLst.ToArray();                
  
                if (cbLog.Checked) {
                    string prefix = (Array.IndexOf(newArray, '\u0002') >= 0) ? 
                        string.Format("{0:HH:mm:ss.ff} : (sTx)", DateTime.Now) : "";
                    // Logs each character as two hex digits followed by a comma. An STX adds a
                    // timestamp prefix, and an ETX ends the line.
                    string str = newArray.Aggregate(prefix, (current, b) => $"{current}{Convert.ToByte(b):X2},");
                    if (Array.IndexOf(newArray, '\u0003') >= 0)
                        str = str.TrimEnd(',') + "(eTx)\r\n";
                    LogFunction(str, "LogSocket.txt");
                }

                int idxStx = Array.IndexOf(allChars, '\u0002');
                int idxEtx = Array.IndexOf(allChars, '\u0003');
                // Example: STX, 'A', 'B', ETX arrive one per callback. CharLst becomes
                // [STX,A,B,ETX], so idxStx = 0 and idxEtx = 3, giving msgBufLen = 2 and rxMsg
                // "AB". The ETX test requires it past index 1.
                if (idxStx >= 0 && idxEtx > 1) {
                    CharLst.Clear();
                    int msgBufLen = idxEtx - idxStx - 1;  // excl. STX/ETX
                    var msgBufChar = new char[msgBufLen];
                    Array.Copy(allChars, idxStx + 1, msgBufChar, 0, msgBufLen);
                    string rxMsg = new string(msgBufChar);
                    this.Invoke(new MethodInvoker(() => {
                        rtbRxMsg.Text = rxMsg;
                        rtbRxMsg.SelectionStart = rtbRxMsg.Text.Length;
                        rtbRxMsg.ScrollToCaret();
                    }));
                    ThdTcpGetAckMsg(rxMsg);
                }
                // Re-arms the read after every byte whether or not a frame finished. A failure
                // anywhere above, or the other end closing, skips this, and reception stops.
                WaitForData();
            }
            catch { }
        }

        /// <summary>
        /// Marshals CellTest frame handling to the UI thread and waits for it to finish.
        /// </summary>
        private void ThdTcpGetCellTestAckByByteArray(byte[] data) {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(() => {
                    TcpGetCellTestAckByByteArray(data);
                }));
            else
                TcpGetCellTestAckByByteArray(data);
        }

        /// <summary>
        /// Shows the frame as UTF-8 text. GetAckInByteArray returns the reply and sets
        /// CurrentState. A null or empty reply sends nothing. RunTest marks remote control and
        /// tells the main form. Recontact sends the recontact packet. Either state is reset to None
        /// once handled.
        /// </summary>
        private void CellTestRetrieveReceivedEventByByteArray(byte[] data) {
            
            rtbHistoryResponses.Text += System.Text.Encoding.UTF8.GetString(data) + "\n--------------------\n";
            rtbHistoryResponses.SelectionStart = rtbHistoryResponses.Text.Length;
            rtbHistoryResponses.ScrollToCaret();

            string strMsg = DateTime.Now.ToString("HH:mm:ss.ff") +
                            " : " + lblStatus.Text + "\n" +
                           "(S) " + ToHexString(data);

            // Receive Commands.
            byte[] ackMsg = SYVOTIX_CellTest.GetAckInByteArray(data);

            if (ackMsg != null && ackMsg.Length != 0)
                SendByte(currentClientSkt, ackMsg);
            if (SYVOTIX_CellTest.CurrentState == SYVOTIX_CellTest.State.RunTest) {
                SYVOTIX_CellTest.CurrentState = SYVOTIX_CellTest.State.None;

                // SYVOTIX CellTest start test.
                RunByRemoteControl = true;
                WmMsg.SndMsg(MainFormWnd, string.Format("Syvotix_CellTest={0}", SYVOTIX_CellTest.State.RunTest), true);
            }
            else if (SYVOTIX_CellTest.CurrentState == SYVOTIX_CellTest.State.Recontact)
            {
                byte[] recontactData = SYVOTIX_CellTest.GetCellTestRecontactData();
                SendByte(currentClientSkt, recontactData);
                SYVOTIX_CellTest.CurrentState = SYVOTIX_CellTest.State.None;
            }
        }
        

        private void TcpGetCellTestAckByByteArray(byte[] data) {
            CellTestRetrieveReceivedEventByByteArray(data);
        }
        
        /// <summary>
        /// Starts a 1024-byte receive on currentClientSkt. A SocketException is shown in a message
        /// box; other exceptions pass to the caller.
        /// </summary>
        private void WaitForCellTestData() {
            if (cmbTcpProtVer.SelectedIndex == 2) {
                WaitForByte();
            } else {
                try {
                    m_pfnCallBack = new AsyncCallback(OnCellTestDataReceived);
                    SocketPacketCellTest theSockId = new SocketPacketCellTest();
                    
                    theSockId.ThisSocket = currentClientSkt;
                    m_result = currentClientSkt.BeginReceive(theSockId.DataBuffer, 0, theSockId.DataBuffer.Length, SocketFlags.None, m_pfnCallBack, theSockId);
                    
                }
                catch (SocketException e) {
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// Each receive is treated as one complete frame. A chunk without both STX and ETX is
        /// dropped, not buffered, and the next receive is started on currentClientSkt.
        /// </summary>
        private void OnCellTestDataReceived(System.IAsyncResult asyn) {
            try {
                SocketPacketCellTest theSockId = (SocketPacketCellTest)asyn.AsyncState;

                int dataLen;
                dataLen = theSockId.ThisSocket.EndReceive(asyn);
                // A read of 0 bytes means the client has closed: no frame, and no next wait. Its
                // slot is freed for the next client.
                if (dataLen == 0) {
                    int slot = Array.IndexOf(m_wkSocket, theSockId.ThisSocket);
                    if (slot >= 0) {
                        // Example: slots [A,B,C,null...] with a count of 3, and B closes. slot =
                        // 1, C shifts to slot 1, the last slot is nulled and the count becomes 2,
                        // giving [A,C,null...].
                        Array.Copy(m_wkSocket, slot + 1, m_wkSocket, slot, MAX_CLIENTS - slot - 1);
                        m_wkSocket[MAX_CLIENTS - 1] = null;
                        m_cltCnt--;
                    }
                    theSockId.ThisSocket.Close();
                    return;
                }
                byte[] data = new byte[dataLen];
                Array.Copy(theSockId.DataBuffer, 0, data, 0, data.Length);
                int rxLen = data.Length;

                int idxStx = Array.IndexOf(data, (byte)2);
                int idxEtx = Array.IndexOf(data, (byte)3);
                // The full chunk, including the STX and ETX bytes, is decoded for display and
                // passed on as it arrived.
                if (idxStx >= 0 && idxEtx > 1) {

                    string rxMsg = Encoding.UTF8.GetString(data);
                    this.Invoke(new MethodInvoker(() => {
                        rtbRxMsg.Text = rxMsg;
                        rtbRxMsg.SelectionStart = rtbRxMsg.Text.Length;
                        rtbRxMsg.ScrollToCaret();
                    }));

                    ThdTcpGetCellTestAckByByteArray(data);
                }
                WaitForCellTestData();
            }
            catch { }
        }
       
        /// <summary>
        /// Marshals reply handling to the UI thread.
        /// </summary>
        private void ThdTcpGetAckMsg(string txt) {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(() => {
                    TcpGetAckMsg(txt);
                }));
            else
                TcpGetAckMsg(txt);
        }

        /// <summary>
        /// A reply matches when its first comma-separated field occurs within the last request.
        /// Example: after "ICTPRTR,C,,,1,TP1,0", a reply starting "ICTPRTR," matches. Keep-alives
        /// sent from the timer tick bypass the queue but still replace _ackTxtCtn.
        /// </summary>
        private void TcpGetAckMsg(string txt) {
            string ackTxt = txt.Split(',')[0].Trim();
            bool ack = _ackTxtCtn == "" || _ackTxtCtn.Contains(ackTxt);
            if (ack) {
                _sw.Reset();
                _ackTxtCtn = "";
            }
            RetrieveReceivedEventData(txt, ack);
            // A reply that does not match leaves the head in place, so nothing more is sent until
            // one that matches arrives.
            if (ack && _tcpSnd.Count > 0) {
                _tcpSnd.Dequeue();
                if (_tcpSnd.Count > 0) {
                    rtbTxMsg.Text = _tcpSnd.Peek();
                    ClientSndMsg(m_clientSocket, rtbTxMsg.Text);
                }
            }
        }

        /// <summary>
        /// Turns a text reply into an acknowledgement, updates the ID, FG-code and status fields,
        /// optionally downloads an inis file, and notifies the main form. Example:
        /// "ICTPONOFF,S,,,1,TP1,ON" matches the pattern and triggers the readiness wait. A message
        /// ending in OFF does not.
        /// </summary>
        private void RetrieveReceivedEventData(string msg, bool acked) {
            rtbHistoryResponses.Text += msg + "\r\n--------------------\r\n";
            rtbHistoryResponses.SelectionStart = rtbHistoryResponses.Text.Length;
            rtbHistoryResponses.ScrollToCaret();
            SYVOTIX_Trans t = null;

            // The ON-response could come before the TCP signal reaches the tool.
            string pattern = @"ICTPONOFF,S\S*ON$" ;
            Regex r = new Regex(pattern);
            Match m = r.Match(msg);
            string ackMsg;
            if (m.Success) { 
                int cntRdyTry = 0;
                // Runs all SYVOTIX_WAIT_DEVICE_READY_TIMES passes and sleeps only while the main
                // form is not ready, so it waits at most 10 × 5 × 200 ms = 10 s. DoEvents keeps
                // messages flowing so MainFormRdy can change meanwhile.
                do {
                    // This runs on the UI thread, so the sleeps block it. The DoEvents calls let
                    // window messages run during the wait.
                    if (!MainFormRdy) {
                        for (int i = 0; i < 5; i++) {
                            Thread.Sleep(200);
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    cntRdyTry++;
                } while (cntRdyTry < SYVOTIX_WAIT_DEVICE_READY_TIMES);
                t = new SYVOTIX_Trans {
                    ProtocolVer = cmbTcpProtVer.Text,
                    Name1 = tbName1.Text,
                    Name2 = tbName2.Text,
                    SyvotixAckNgCnt = AckNgCnt,
                    MainFormRdy = MainFormRdy,
                };
                ackMsg = t.ServerResps(msg);
            } else {
                t = new SYVOTIX_Trans {
                    ProtocolVer = cmbTcpProtVer.Text,
                    Name1 = tbName1.Text,
                    Name2 = tbName2.Text,
                    SyvotixAckNgCnt = AckNgCnt,
                    MainFormRdy = MainFormRdy
                };
                ackMsg = t.ServerResps(msg);
            }
            
            // For FgCode, any failure to delete the old file, a blank FG-code or a failed download
            // shows an error and returns. The main form is then not notified, the status is not
            // updated, the ack is not sent and the NG count is not read back.
            if (t.CmdType == SYVOTIX_Trans.cmdTp.IdNum|| t.CmdType == SYVOTIX_Trans.cmdTp.FgCode) {
                tbId1.Text = t.Id1;
                tbId2.Text = t.Id2;
                tbFgCode.Text = t.FgCode;
                if (t.CmdType == SYVOTIX_Trans.cmdTp.FgCode) {

                    string fgCode = t.FgCode.Trim();
                    if (fgCode != "") {
                        // Fixed name in the temp folder. Deleting it first means a failed download
                        // cannot leave an earlier file in its place.
                        string inis_file = Path.Combine(Path.GetTempPath(), "MP_Tool_FTP.inis");

                        if (File.Exists(inis_file)) { // delete the previous inis file
                            try {
                                File.Delete(inis_file);
                            } catch {
                                MessageBox.Show("FTP inis file cannot be saved !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }

                        string ftpPort = tbInisFtpPort.Text.Trim();
                        if (ftpPort != "")
                            ftpPort = ":" + ftpPort;
                        string ftpPath = tbInisFtpPath.Text.Trim(new char[] { '/' }).Trim();
                        if (ftpPath != "")
                            ftpPath = "/" + ftpPath;
                        string ftpFile = "ftp://" + tbInisFtpAddr.Text.Trim() + ftpPort + ftpPath + "/" + fgCode;
                        
                        if (!EzFpt.DownloadReq(tbInisFtpUsrName.Text, tbInisFtpPassWd.Text, ftpFile, inis_file, out var msg1)) {
                            MessageBox.Show(msg1, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    } else {
                        MessageBox.Show("FG-Code Error !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                }
                
                WmMsg.SndMsg(MainFormWnd, string.Format("SYVOTIX_Trans={0}", t.CmdType), true);
            }

            lblStatus.Text = t.DispMsg;
            // Red when the message contains "error" in any letter case, blue otherwise.
            lblStatus.ForeColor = lblStatus.Text.ToUpper().Contains("ERROR")?System.Drawing.Color.Red: System.Drawing.Color.Blue;
            rtbAckMsg.Text = ackMsg;
            if (cbLog.Checked) {
                string logMsg = Convert.ToString(DateTime.Now.ToString("HH:mm:ss.ff")) + " : " + 
                               $"{t.DispMsg} (S) {msg}\r\n" + (ackMsg == null ? "====================\r\n" : "");
                LogFunction(logMsg, "LogSocket.txt");
            }
            // The ack goes through SendMsg, which runs ClientResps on it again to set the status
            // text before framing and sending it.
            if (m_clientSocket != null)
                if (ackMsg != null) SendMsg(m_clientSocket, ackMsg);
            AckNgCnt = t.SyvotixAckNgCnt;
            // Only an acknowledged reply resets the NG count, copies the run and reset flags, and
            // starts DoAction's timer.
            if (acked) {
                AckNgCnt = 0;
                MainFormRun = t.MainFormRun;
                MainFormRst = t.MainFormRst;
                _timerDoAck.Start();
            }
        }
        
        /// <summary>
        /// A throwaway SYVOTIX_Trans supplies the status text. Its response only decides whether
        /// the log gets a separator line. With a null socket, only the status label changes.
        /// </summary>
        private void SendMsg(Socket skt, string strMsg) {
            SYVOTIX_Trans t = new SYVOTIX_Trans {
                ProtocolVer = cmbTcpProtVer.Text,
                Name1 = tbName1.Text,
                Name2 = tbName2.Text,
                SyvotixAckNgCnt = AckNgCnt,
                MainFormRdy = MainFormRdy
            };
            string ackMsg = t.ClientResps(strMsg);
            lblStatus.Text = t.DispMsg;
            if (skt != null) {
                if (cbLog.Checked) {
                    string logMsg = Convert.ToString(DateTime.Now.ToString("HH:mm:ss.ff")) +
                                    " : " + t.DispMsg + " (C) " + strMsg + "\r\n" +
                                    (ackMsg == null ? "====================\r\n" : "");
                    LogFunction(logMsg, "LogSocket.txt");
                }
                SocketSendMsg(skt, strMsg);
            }
        }
        
        /// <summary>
        /// The Run path sends Run, clears MainFormRdy and arms checkReady. Later ticks wait for
        /// outside code to set MainFormRdy. The tick that sees it stops the timer and sends the two
        /// packets below, 10 ms apart. Close sends Close and stops the timer. The tick does nothing
        /// for the CellTest protocol.
        /// </summary>
        private void DoAction(object sender, EventArgs e) {
            if (cmbTcpProtVer.SelectedIndex == 3) return;
            if (checkReady && MainFormRdy) {
                _timerDoAck.Stop();
                checkReady = false;
                // Fixed request packets. Each is passed through ClientResps, and what ClientResps
                // returns is what gets sent.
                byte[] OnMsg = {0xFF, 0xFF, 0xFF, 0xFF, 0x0A, 0x00, 0x20, 0x03, 0x38, 0x5A};
                byte[] offMsg = {0xFF, 0xFF, 0xFF, 0xFF, 0x0A, 0x00, 0x20, 0x11, 0x19, 0x5A};
                SYVOTIX_Ixlatix t = new SYVOTIX_Ixlatix {
                    ProtocolVer = cmbTcpProtVer.Text,
                    Name1 = tbName1.Text,
                    Name2 = tbName2.Text,
                    SyvotixAckNgCnt = AckNgCnt,
                    MainFormRdy = MainFormRdy,
                    status = status
                };
                byte[] ackMsg = t.ClientResps(OnMsg);
                SendByte(m_clientSocket, ackMsg);
                Thread.Sleep(10);
                byte[] offAckMsg = t.ClientResps(offMsg);
                SendByte(m_clientSocket, offAckMsg);
            }
            if (MainFormRun) {
                MainFormRun = false;
                MainFormRdy = false;
                WmMsg.SndMsg(MainFormWnd, string.Format("SYVOTIX_Trans={0}", SYVOTIX_Trans.cmdTp.Run), true);
                checkReady = true;
            } else if(MainFormClose) {
                MainFormClose = false;
                WmMsg.SndMsg(MainFormWnd, string.Format("SYVOTIX_Trans={0}", SYVOTIX_Trans.cmdTp.Close), true);
                _timerDoAck.Stop();
            }
        }
        
        /// <summary>
        /// Wraps the UTF-8 bytes of the message in STX (2) and ETX (3). Example: "ICTPC,C,," is 9
        /// bytes and becomes an 11-byte frame. Errors are swallowed.
        /// </summary>
        private void SocketSendMsg(Socket skt, string strMsg) {
            try {
                var aryData = Encoding.UTF8.GetBytes(strMsg);
                var lstByte = new List<byte>();
                lstByte.Add(2);
                lstByte.AddRange(aryData);
                lstByte.Add(3);
                var txData = lstByte.ToArray();
                skt?.Send(txData);
            }
            catch { }
        }

        /// <summary>
        /// Appends to a path relative to the current directory. Any I/O error is swallowed, so
        /// logging can never stop processing.
        /// </summary>
        private static void LogFunction(string contents, string filename = "LogSocket.txt") {
            try {
                using (StreamWriter w = File.AppendText(filename)) {
                    w.Write(contents);
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Client-mode status update. It always turns on timer10sAck, even when disconnecting, and
        /// that timer drives automatic reconnection. The form stays on top while disconnected.
        /// </summary>
        private void UpdStatus(bool connected) {
            _sw.Stop();
            Connected = connected;
            btnConnect.Enabled = !connected;
            btnDisconnect.Enabled = buttonSendMessage.Enabled = connected;
            lblStatus.Text = connected ? "Connected" : "Not Connected";
            lblStatus.ForeColor = connected ? System.Drawing.Color.Blue : System.Drawing.Color.Red;
            TimerEnable = true;
            TopMost = !connected;
            if (connected) {
                // A 1-tick interval makes the first poll fire almost at once. The tick then
                // stretches the interval to 9990.
                timer10sAck.Interval = 1;
                _sw.Reset();
                _ackTxtCtn = "";
                AckNgCnt = 0;
            }
        }
        
        /// <summary>
        /// Lets outside code disconnect from any thread.
        /// </summary>
        public void ThdBtnDisconnect() {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(() => {
                    btnDisconnectClick(null, null);
                }));
            else
                btnDisconnectClick(null, null);
        }
        /// <summary>
        /// Closing the socket makes its pending receive fail inside the callback's catch-all, so
        /// the receive loop is not re-armed.
        /// </summary>
        private void btnDisconnectClick(object sender, EventArgs e) {
            if (m_clientSocket != null) {
                m_clientSocket.Close();
                m_clientSocket = null;
            }
            UpdStatus(false);
            if (cbLog.Checked)
                LogFunction(Convert.ToString(DateTime.Now.ToString("HH:mm:ss.ff")) + " : Disconnected by user.\r\n");
        }
        
        /// <summary>
        /// Returns the first host address whose text has no ':', which skips IPv6. Returns "" if
        /// there is none.
        /// </summary>
        public static string GetIP() {
            string hostName = Dns.GetHostName();
            System.Net.IPAddress[] localIpAddresses = Dns.GetHostAddresses(hostName);

            foreach (System.Net.IPAddress ipAddress in localIpAddresses) {
                string ipAddr = ipAddress.ToString();
                if (ipAddr.Contains(":")) {
                    continue;
                }
                {
                    return ipAddr;
                }
            }
            return "";
        }

        /// <summary>
        /// Unchecking sets NG at once. Checking starts a thread, but that thread marshals the query
        /// back onto the UI thread.
        /// </summary>
        private void cbFtpInis_CheckedChanged(object sender, EventArgs e) {
            if (!cbFtpInis.Checked) {
                lbInisFtpOk.BackColor = System.Drawing.Color.Red;
                lbInisFtpOk.Text = "NG";
            } else
                new Thread(() => ThdFtpQuery(true)).Start();
        }

        private void cbFtpLog_CheckedChanged(object sender, EventArgs e) {
            if (!cbFtpLog.Checked) {
                lbLogFtpOk.BackColor = System.Drawing.Color.Red;
                lbLogFtpOk.Text = "NG";
            } else
                new Thread(() => ThdFtpQuery(true)).Start();
        }

        private void cmbBoxReq_SelectedIndexChanged(object sender, EventArgs e) {
            rtbTxMsg.Text = cmbBoxReq.Text;
        }

        /// <summary>
        /// Each server is queried only when go is true and its box is checked, through
        /// short-circuiting. A label shows cyan "Ready" on success and red "NG" otherwise.
        /// </summary>
        private void FtpQuery(bool go, int toutPing = 100, int toutReq = 500) {
            bool iniFtp, logFtp;
            iniFtp = go && cbFtpInis.Checked && EzFpt.Query(tbInisFtpUsrName.Text, tbInisFtpPassWd.Text, tbInisFtpAddr.Text, tbInisFtpPort.Text, tbInisFtpPath.Text, out var dummy, toutPing, toutReq);
            logFtp = go && cbFtpLog.Checked && EzFpt.Query(tbLogFtpUsrName.Text, tbLogFtpPassWd.Text, tbLogFtpAddr.Text, tbLogFtpPort.Text, tbLogFtpPath.Text, out dummy, toutPing, toutReq);
            lbInisFtpOk.BackColor = iniFtp ? System.Drawing.Color.Cyan : System.Drawing.Color.Red;
            lbInisFtpOk.Text = iniFtp ? "Ready" : "NG";
            lbLogFtpOk.BackColor = logFtp ? System.Drawing.Color.Cyan : System.Drawing.Color.Red;
            lbLogFtpOk.Text = logFtp ? "Ready" : "NG";
        }

        /// <summary>
        /// The FTP query runs on the UI thread, so its timeouts block the UI.
        /// </summary>
        private void ThdFtpQuery(bool go, int toutPing = 100, int toutReq = 500) {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(() => {
                    FtpQuery(go, toutPing, toutReq);
                }));
            else
                FtpQuery(go, toutPing, toutReq);
        }

        private void FtpQuery_Click(object sender, EventArgs e) {
            new Thread(() => ThdFtpQuery(true)).Start();
        }

        /// <summary>
        /// Completes one accept. When all slots are full, the new client is closed and accepting
        /// resumes. Otherwise the client takes the next slot and becomes currentClientSkt, and in
        /// CellTest mode its receive starts. Example: a third client takes slot 2, the count
        /// becomes 3, and the label shows "(#3) ip:port connected".
        /// </summary>
        public void OnClientConnect(IAsyncResult asyn) {
            try {
                // Here we complete/end the BeginAccept() asynchronous call
                // by calling EndAccept() - which returns the reference to
                // a new Socket object
                Socket acceptedSkt = m_clientSocket.EndAccept(asyn);
                if (m_cltCnt >= MAX_CLIENTS) {
                    acceptedSkt.Close();
                    m_clientSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
                    return;
                }
                m_wkSocket[m_cltCnt] = acceptedSkt;
                // get the current client socket!
                currentClientSkt = m_wkSocket[m_cltCnt];

                /* check protocol*/
                if (cmbTcpProtVer.SelectedIndex == 3)
                    WaitForCellTestData();

                // Now increment the client count
                m_cltCnt++;

                // Display this client connection as a status message on the GUI	
                IPEndPoint remoteIpEndPoint = m_wkSocket[m_cltCnt - 1].RemoteEndPoint as IPEndPoint;

                IPAddress clientIP = IPAddress.Parse(remoteIpEndPoint.Address.ToString());
                string cLPort = remoteIpEndPoint.Port.ToString();
                string str = "(#" + m_cltCnt + ") " + clientIP + ":" + cLPort + " connected";
                this.Invoke(new MethodInvoker(() => {
                    lblStatus.Text = str;
                }));

                // we are finished with the first client, and now we should start listening for a new one
                m_clientSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
            } catch (ObjectDisposedException) // User closed the socket
            {
                // Raised when the listening socket is closed. Accepting is not re-armed, which
                // ends the chain.
                System.Diagnostics.Debugger.Log(0, "1", "\n OnClientConnection: Socket has been closed\n");
            } catch (SocketException se) {
                MessageBox.Show(se.Message, "Notice");
            }
        }
        /// <summary>
        /// Binds to all local interfaces on the entered port, not to the address shown in
        /// tbIpLocal. The backlog is 4. Only the exception types listed are caught.
        /// </summary>
        private void btnListen_Click(object sender, EventArgs e) {
            try {
                if (txtBoxListenPort.Text == "") {
                    MessageBox.Show("Please enter a Port Number", "Port Error");
                    return;
                }
                string strPort = txtBoxListenPort.Text;
                int port = System.Convert.ToInt32(strPort);
                // Create the listner socket in this machine
                m_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                
                IPEndPoint ipLocal = new IPEndPoint(IPAddress.Any, port);
                // bind to local IP Address...
                m_clientSocket.Bind(ipLocal);
                // start listening...
                m_clientSocket.Listen(4);
                // create the call back for any client connections...
                m_clientSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);

                ServerAspectUpdStatus(true);
                
            } catch (Exception se) when (se is SocketException || se is FormatException || se is OverflowException || se is ArgumentOutOfRangeException) {
                MessageBox.Show(se.Message, "Notice");
            }
        }

        /// <summary>
        /// Closes the listener and all clients, then restores the Listen button state.
        /// </summary>
        private void btnRelease_Click(object sender, EventArgs e) {
            ServerAspectCloseSockets();
            ServerAspectUpdStatus(false);
        }

        /// <summary>
        /// Does nothing for indexes 2 and 3. Otherwise each tick re-checks FTP, then either
        /// reconnects (when auto-connect is on) or sends the "ICTPC,C,," keep-alive directly,
        /// bypassing the queue.
        /// </summary>
        private void timer10sAck_Tick(object sender, EventArgs e) {
            if (cmbTcpProtVer.SelectedIndex == 2 || cmbTcpProtVer.SelectedIndex == 3) return;
            timer10sAck.Interval = 9990;
            new Thread(() => ThdFtpQuery(true)).Start();
            if (!Connected) {
                if (cbAutoConnect.Checked)
                    ThdChkBoxAutoConnectChkChanged();
            } else {
                rtbTxMsg.Text = "ICTPC,C,,";
                ClientSndMsg(m_clientSocket, "ICTPC,C,,");
            }
        }

        /// <summary>
        /// Ignored while connected. Checking the box while disconnected tries to connect
        /// immediately.
        /// </summary>
        private void chkBoxAutoConnect_CheckedChanged(object sender, EventArgs e) {
            if (Connected) return;
            if (cbAutoConnect.Checked)
                ServerConnect();
        }

        /// <summary>
        /// Switching to CellTest closes any client connection and enables only the listen row.
        /// Switching away releases the listener and clients and enables only the client row.
        /// </summary>
        private void cmbTcpProtVer_SelectedIndexChanged(object sender, EventArgs e) {
            if (cmbTcpProtVer.SelectedIndex == 3) {
                if (m_clientSocket != null)
                    btnDisconnectClick(null, null);

                // 2nd row of Control Panel
                tlpMainRow2.Enabled = false;
                // 3rd row of Control Panel
                tlpMainRow3.Enabled = true;
            }
            else {
                if (m_clientSocket != null || currentClientSkt != null)
                    btnRelease_Click(null, null);

                // 2nd row of Control Panel
                tlpMainRow2.Enabled = true;
                // 3rd row of Control Panel
                tlpMainRow3.Enabled = false;
            }
        }

        public void ThdChkBoxAutoConnectChkChanged() {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(() => {
                    chkBoxAutoConnect_CheckedChanged(null, null);
                }));
            else
                chkBoxAutoConnect_CheckedChanged(null, null);
        }

        /// <summary>
        /// A type of 0 sets the open info; any other type sets the short info. Ignored unless the
        /// CellTest protocol is selected.
        /// </summary>
        public void SetCellTestInfo(int type, string info)
        {
            if (cmbTcpProtVer.SelectedIndex == 3)
            {
                if (type == 0)
                    SYVOTIX_CellTest.CellTestOpenInfo = info;
                else
                    SYVOTIX_CellTest.CellTestShortInfo = info;
            }
        }
        
        /// <summary>
        /// Parses the criteria and the result. When a report is due, it sends the unloading packet,
        /// then the result data, and clears the result list. An alarm packet follows if needed. A
        /// Recontact state sends its packet. Each handled state is reset to None.
        /// </summary>
        public void SendCellTestResult(string criteriaMsg) {
            if (cmbTcpProtVer.SelectedIndex == 3) {
                SYVOTIX_CellTest.ParseCriteriaMsg(criteriaMsg);
                SYVOTIX_CellTest.ParseTestResult();

                // Send Unloading message.
                if (SYVOTIX_CellTest.CurrentState == SYVOTIX_CellTest.State.SendTestReport)
                {
                    // Send unloading data.
                    byte[] unloadingData = SYVOTIX_CellTest.GetCellTestUnloadingData();
                    SendByte(currentClientSkt, unloadingData);
                    // Send DATA and WD_DATA1 ~ WD_DATA14.
                    byte[] resultData = SYVOTIX_CellTest.GetCellTestResult();
                    SendByte(currentClientSkt, resultData);
                    SYVOTIX_CellTest.ClearCellTestResultList();
                    // Alarm needed.
                    if (SYVOTIX_CellTest.JudgeIfNeedAlarm())
                    {
                        // Send Event Cmd (ALARMBIT + ALARMCODE)
                        byte[] alarmData = SYVOTIX_CellTest.GetCellTestAlarmData();
                        SendByte(currentClientSkt, alarmData);
                        SYVOTIX_CellTest.CurrentState = SYVOTIX_CellTest.State.None;
                    }
                }
            
                if (SYVOTIX_CellTest.CurrentState == SYVOTIX_CellTest.State.Recontact)
                {
                    // Send Event Cmd (RECONTACK)
                    byte[] recontactData = SYVOTIX_CellTest.GetCellTestRecontactData();
                    SendByte(currentClientSkt, recontactData);
                    SYVOTIX_CellTest.CurrentState = SYVOTIX_CellTest.State.None;
                }
            }
        }

        /// <summary>
        /// Returns the first address in the host entry, or "" if the list is empty.
        /// </summary>
        private string GetLocalIP() {

            string HostName = Dns.GetHostName(); //得到主機名
            IPHostEntry IpEntry = Dns.GetHostByName(HostName); //得到主機IP
                foreach (IPAddress mIp in IpEntry.AddressList) {
                    string IPp = mIp.ToString();
                    return IPp;
            } 
            {
                return "";
            }
        }

        /// <summary>
        /// Closes the listener and every filled slot, then resets the client count to 0.
        /// </summary>
        private void ServerAspectCloseSockets() {
            if (m_clientSocket != null) {
                m_clientSocket.Close();
            }
            for (int i = 0; i < m_cltCnt; i++) {
                if (m_wkSocket[i] != null) {
                    m_wkSocket[i].Close();
                    m_wkSocket[i] = null;
                }
            }
            m_cltCnt = 0;
        }
        /// <summary>
        /// Listen-mode counterpart of UpdStatus. It does not touch timer10sAck.
        /// </summary>
        private void ServerAspectUpdStatus(bool connected) {
            Connected = connected;
            btnListen.Enabled = !connected;
            btnRelease.Enabled = buttonSendMessage.Enabled = connected;
            lblStatus.Text = connected ? "Start listening ..." : "Not Connected";
            lblStatus.ForeColor = connected ? System.Drawing.Color.Blue : System.Drawing.Color.Red;
            TopMost = !connected;
        }

        private class SocketPacket {
            public System.Net.Sockets.Socket ThisSocket;
            /// <summary>
            /// A 1-byte buffer, so the text reader gets one byte per callback and CharLst rebuilds
            /// frames.
            /// </summary>
            public byte[] DataBuffer = new byte[1]; //indicate buffer size
        }

        private class SocketPacketIxlaTix {
            public System.Net.Sockets.Socket ThisSocket;
            /// <summary>
            /// Each binary receive reads up to 128 bytes, handled as a single packet.
            /// </summary>
            public byte[] DataBuffer = new byte[128]; //indicate buffer size
        }

        private class SocketPacketCellTest {
            public System.Net.Sockets.Socket ThisSocket;
            /// <summary>
            /// Each CellTest receive reads up to 1024 bytes, handled as a single frame.
            /// </summary>
            public byte[] DataBuffer = new byte[1024]; //indicate buffer size
        }
    }
}
