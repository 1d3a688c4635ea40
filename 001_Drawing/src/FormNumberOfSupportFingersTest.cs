/*
 * Runs a full-screen, always-on-top multi-touch test. It registers the window for raw input and
 * reads touch reports from WM_INPUT messages, keeping the highest number of simultaneous touches
 * seen; the test passes once that reaches CheckFingers. A WinForms timer refreshes the countdown
 * and closes the form after a pass, on timeout, or on Escape or the Exit menu, leaving the outcome
 * in RetMsg. Load must run first, because it registers input and scans the device list that
 * WndProc uses to open the device. FormClosed unregisters input and disposes the graphics.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Drawing.Device;
using Drawing.WindowsUsb;
using Drawing.SelsaTia;
using Drawing.Win32Api;

namespace Drawing
{
    public partial class FormNumberOfSupportFingersTest : Form
    {
        /// <summary>
        /// Compared on every tick with the stopwatch's elapsed whole seconds.
        /// </summary>
        public int TimeLimit = 30;            // secs

        // ****************************************************
        // Settings
        // ****************************************************

        public int CheckFingers = 1;

        // ****************************************************
        // Private and public Variables
        // ****************************************************

        private Device.SolroviaDevice _device;
        private DeviceManager device_manager = new DeviceManager();
        public string devPath;

        /// <summary>
        /// Result read after closing: "PASS", "FAIL (Time is up.)" or "FAIL (User Canceled)". Empty
        /// means no result yet, which ReturnMsg turns into a cancel.
        /// </summary>
        public string RetMsg = "";

        /// <summary>
        /// Set on timeout or after a pass; the next tick then calls ReturnMsg.
        /// </summary>
        bool _closeForm;
        /// <summary>
        /// While set, a tick that is not closing returns early and skips DisplayDrawStatus.
        /// </summary>
        bool _timerBusy;
        bool _testTimeout;
        bool _testComplete;
        /// <summary>
        /// Only ever raised, never reset after Load.
        /// </summary>
        int _maxTouchCount;

        private const int MAX_FINGERS = 10;
        private const int WM_UPDATEUISTATE = 0x0128;
        private const int WM_INPUT = 0x00FF;
        /// <summary>
        /// Checked against the first byte of the raw report; other reports go straight to
        /// base.WndProc.
        /// </summary>
        private const byte REPORT_ID_TOUCH_PANEL = 1;
        /// <summary>
        /// Restarted in Load; its elapsed milliseconds drive the countdown.
        /// </summary>
        private System.Diagnostics.Stopwatch TimeStart = new System.Diagnostics.Stopwatch();

        public FormNumberOfSupportFingersTest()
        {
            InitializeComponent();

            // Stays off until Load, so no tick runs before the graphics and device list are ready.
            timerCheck.Enabled = false;

            _closeForm = false;
            _testComplete = false;

            // Always full screen
            Location = new Point(0, 0);
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;

            // Exit context menu
            this.ContextMenu = new ContextMenu();
            // Goes through ReturnMsg like Escape, so an empty result becomes a cancel.
            this.ContextMenu.MenuItems.Add("Exit", (s, e) => { ReturnMsg(); });

            // Set up Label
            lblFillStatus.Visible = false;
            // Kept hidden and blank until Load positions and shows it.
            lblFillStatus.Text = "";
            lblFillStatus.TextAlign = ContentAlignment.MiddleCenter;


            //Always on top
            this.TopMost = true;
        }

        // ********************************************************************
        // Display dragging status
        // ********************************************************************

        private void DisplayDrawStatus()
        {
            // Time
            long sec_left = TimeLimit - (TimeStart.ElapsedMilliseconds / 1000);
            // Clamped so the display never shows a negative time.
            if (sec_left < 0)
                sec_left = 0;

            String MsgUser = "";

            // Integer division truncates: with TimeLimit 30, 29999 ms leaves 1 sec and 30000 ms
            // leaves 0. A test that has already passed is not turned into a timeout.
            if  (sec_left <= 0)
            {
                if (!_testComplete)
                {
                    RetMsg = "FAIL (Time is up.)";
                    MsgUser = "Time is up !! Press [ESC] key to exit.\r\n";
                    _closeForm = true;
                    _testTimeout = true;

                    lblFillStatus.ForeColor = Color.White;
                    lblFillStatus.BackColor = Color.DarkRed;
                }
            }
            else
            {
                // If the label still has timeout colors while time remains, the normal colors come
                // back and the timeout result is cleared.
                if (lblFillStatus.BackColor == Color.DarkRed)
                {
                    lblFillStatus.ForeColor = Color.Yellow;
                    lblFillStatus.BackColor = Color.Black;
                    RetMsg = "";
                }
            }

            String Msg = MsgUser;
            // Example text: "Drawing Test:  Time Left : 12 sec", a new line, then "Max Count : 2",
            // with the timeout line in front once time is up.
            Msg += "Drawing Test:  Time Left : " + sec_left.ToString() + " sec";
            Msg += Environment.NewLine + "Max Count : " + _maxTouchCount.ToString();

            lblFillStatus.Text = Msg;
        }

        private void FormNumberOfSupportFingersTest_Load(object sender, EventArgs e)
        {
            #region Open and Init Device
            // Optimization 
            this.DoubleBuffered = true;

            // Graphics
            _maxTouchCount = 0;
            // Kept for the form's lifetime and disposed in FormClosed.
            _ThisGraphics = this.CreateGraphics();
            _ThisGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Touch Init
            TouchInput.RegisterTouchInput(this.Handle);
            #endregion

            //Display the number of fingers put required to test
            int lblX = (this.Width - lblFillStatus.Width) / 2;
            // Centered horizontally 2 px from the top; on a maximized form 1920 px wide, X = (1920
            // - 330) / 2 = 795.
            int lblY = (2);
            lblFillStatus.Location = new Point(lblX, lblY);
            lblFillStatus.Visible = true;

            lbTestInfo.Text = "Please put " + this.CheckFingers.ToString() + " fingers on the panel";
            int lbTestInfoX = (this.Width - lbTestInfo.Width) / 2;
            // Placed 2 px below the status label: 2 + 65 + 2 = 69.
            int lbTestInfoY = lblFillStatus.Location.Y + lblFillStatus.Height + 2;
            lbTestInfo.Location = new Point(lbTestInfoX, lbTestInfoY);
            lbTestInfo.Visible = true;

            // Start
            timerCheck.Enabled = true;
            TimeStart.Restart();
            // Fills DeviceInfoList, which WndProc searches when opening the device.
            device_manager.ScanDeviceControlList();
        }

        private void FormNumberOfSupportFingersTest_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape cancels through the same path as the Exit menu.
            if (e.KeyChar == (char)Keys.Escape)
            {
                ReturnMsg();
            }
        }

        private void ReturnMsg()
        {
            timerCheck.Enabled = false;

            // An existing PASS or timeout result is kept; only an empty result becomes a cancel.
            if (RetMsg == "")
            {
                RetMsg = "FAIL (User Canceled)";
            }
            // Closing raises FormClosed, which does the cleanup.
            this.Close();
        }

        protected override void WndProc(ref Message m)
        {
            #region UI State Msg
            // Swallowed without base processing.
            if (m.Msg == WM_UPDATEUISTATE)
                return;
            #endregion

            // Detect Multi Touch
            if (m.Msg == WM_INPUT)
            {
                var raw = RawInputInfo.FromMessage(ref m);
                // A null result or another report ID falls through to base.WndProc.
                if (raw != null && raw.RawInputReport[0] == REPORT_ID_TOUCH_PANEL)
                {
                    #region Find Device
                    // Opened on the first touch report, or again while it is still NullDevice,
                    // using the path carried by the raw input.
                    if (_device == null || ReferenceEquals(_device, Device.SolroviaDevice.NullDevice))
                    {
                        Device.SolroviaDevice.TryOpenSolroviaDevice(this.device_manager.DeviceInfoList, raw.DevicePathName, ref _device);
                    }
                    // With no device, this message returns without base processing.
                    if (_device == null)
                    {
                        return;
                    }

                    // Done on every message, before the reports are decoded.
                    this._device.ParseHidLinkCollectionNodes();
                    #endregion

                    Device.SolroviaDevice device = null;
                    device = _device;
                    // One message can give several reports; each one is checked.
                    var touch_reports = TouchInput.GetTouchReports(raw, device);
                    if (touch_reports != null)
                    {
                        foreach (var report in touch_reports)
                        {
                            if (report != null)
                            {
                                // After a pass, later reports are ignored, so the count freezes.
                                if (!_testComplete)
                                {
                                    // Check : Max
                                    if (report.NumTouches > _maxTouchCount)
                                    {
                                        _maxTouchCount = report.NumTouches;
                                    }
                                    // Compare MaxTouchCount reaches the minimum finger requirement
                                    if (_maxTouchCount >= CheckFingers)
                                    {
                                        RetMsg = "PASS";
                                        lbTestInfo.Text = "Test has done, please remove your fingers";
                                        _testComplete = true;
                                        // Refreshes the label right away so the final count is
                                        // shown.
                                        DisplayDrawStatus();
                                    }
                                }
                            }
                        } // end of foreach
                    }
                }

            }

            // All other messages, and handled touch messages, get default processing.
            base.WndProc(ref m);
        }// end of void

        // ********************************************************************
        // Timer
        // ********************************************************************
        private void timerCheck_Tick(object sender, EventArgs e)
        {
            // Forces a repaint, although the Paint handler draws nothing.
            this.Invalidate();

            if (_testComplete)
            {
                // Blocks the UI thread for half a second before marking the form to close.
                Thread.Sleep(500);
                _closeForm = true;
            }

            // A close proceeds even if the busy flag is set.
            if (_closeForm == false && _timerBusy == true)
                return;

            // Set Flag
            _timerBusy = true;

            // ReturnMsg stops the timer and keeps any PASS or timeout result.
            if (_closeForm)
            {
                ReturnMsg();
            }
            else
            {
                DisplayDrawStatus();
            }

            // Clear Flag
            _timerBusy = false;
        }

        private void FormNumberOfSupportFingersTest_Paint(object sender, PaintEventArgs e)
        {

        }

        private void FormNumberOfSupportFingersTest_FormClosed(object sender, FormClosedEventArgs e)
        {

            #region PreClose
            // Failures while unregistering or clearing are swallowed, so the graphics are still
            // disposed.
            try
            {
                TouchInput.UnregisterTouchInput(this.Handle);
                device_manager.DeviceInfoList.Clear();
                _device = null;
            }
            catch
            {
            }

            // Disposes the graphics created in Load.
            if (_ThisGraphics != null)
                _ThisGraphics.Dispose();
            #endregion PreClose
        }
    }
}
