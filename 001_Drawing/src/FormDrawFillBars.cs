/*
 * Runs a full-screen drawing test in which the user has to fill a series of bars within TimeLimit
 * seconds. Depending on PatternType, the bars are the four screen edges, the two diagonals, or
 * both. WndProc turns raw input into touch or pen reports through a device opened on first use and
 * queues them under GraphicLock. RefreshTimer drains that queue every 30 ms: it maps each point to
 * client pixels for the current screen orientation, tests it against the bar at Areas[_stage] and
 * paints filled slices into an off-screen buffer, which OnPaint copies to the screen. TickTimer
 * updates the countdown once a second and closes the form on pass, timeout or Esc/menu exit,
 * leaving the outcome in RetMsg.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using System.Timers;
using Drawing.Device;
using Drawing.SelsaTia;
using Drawing.Win32Api;
using Drawing.WindowsUsb;

namespace Drawing
{
    public class FormDrawFillBars : Form
    {
        private const int MAX_FINGERS = 10;
        private const int TARGET_TEST_FINGERS = 1;

        #region Variables

        /// <summary>
        /// Given in touch-panel units by the caller; the load handler converts it to pixels using
        /// TpWidth and TpHeight, and the converted value sets the bar thickness.
        /// </summary>
        public int DwPathWid;               // The width of the bars that make up the path.
        public int DwPathHei;               // The height of the bars that make up the path.

        /// <summary>
        /// Touch-panel extents used as divisors when DwPathWid and DwPathHei are converted to
        /// pixels in the load handler, so they must be set nonzero before the form loads.
        /// </summary>
        public int TpWidth = 0;
        public int TpHeight = 0;

        /// <summary>
        /// Countdown length in whole seconds, measured from the TimeStart restart in ClearDrawing.
        /// </summary>
        public int TimeLimit;      //sec

        /// <summary>
        /// Compared with Event_Type values: pen registers pen input, touch registers touch input,
        /// and any other value registers both, on load and again on close.
        /// </summary>
        public int EventType = (int)Event_Type.ET_TOUCH;
        public int Fingers = (int)TargetFingers.One;

        public int FailLimit;               // Pixels over center before it's a fail.

        // Word Options
        public float PointSize;             //points
        /// <summary>
        /// Restarted by ClearDrawing; DisplayDrawStatus reads its elapsed milliseconds to compute
        /// the seconds left.
        /// </summary>
        private Stopwatch TimeStart = new Stopwatch();
        /// <summary>
        /// When set, DrawBkgnd outlines the current bar in green instead of filling it gray.
        /// </summary>
        public bool TransparentPath;
        /// <summary>
        /// Outcome of the run: "PASS" when the last bar completes, a time-up failure from
        /// DisplayDrawStatus, or "FAIL (User Canceled)" set by ReturnMsg when it is still empty at
        /// close.
        /// </summary>
        public string RetMsg = "";

        /// <summary>
        /// Off-screen drawing surface. Every fill and outline is drawn into _BGfx under
        /// GraphicLock, and OnPaint renders it onto the window, so nothing is drawn straight to the
        /// screen.
        /// </summary>
        private BufferedGraphicsContext _BGfxContext;
        private BufferedGraphics _BGfx;
        
        /// <summary>
        /// Grid lines shared by all bar geometry. In x these are the left edge, the inner edge of
        /// the left bar, the inner edge of the right bar and the right edge; the _y values do the
        /// same for top and bottom. They are set by SetCoordinate.
        /// </summary>
        private int _x0; //0
        private int _x1;
        private int _x2;
        private int _x3; 
        private int _y0; //0
        private int _y1;
        private int _y2;
        private int _y3;

        /// <summary>
        /// Bars in the order they must be filled; _stage indexes the current one. The load handler
        /// sizes the array by PatternType and SetDrawArea fills it.
        /// </summary>
        private BaseAreaWithSlices[] Areas;

        //======================== Form Control ==============================//
        private bool _closeForm = false;
        /// <summary>
        /// Re-entrancy guard for timerCheck_Tick, so that an overlapping tick skips its status
        /// update.
        /// </summary>
        private bool _timerBusy = false;
        /// <summary>
        /// Index into Areas of the bar now being filled; it is advanced only by
        /// FillBarAdvancedCondtion.
        /// </summary>
        private int _stage = 0;
        
        /// <summary>
        /// Set once, when the last bar completes; it stops any further bar drawing and makes the
        /// next tick close the form.
        /// </summary>
        private bool _testComplete = false;
        
        /* ========================== Picture Options ========================== */
        // Size of slice bar.
        public int BackGroundType = 2;
        /// <summary>
        /// Slice size used as-is for horizontal bars; the vertical and diagonal bar setup derives
        /// its own value from it in SetRectangleArea and SetCrossArea.
        /// </summary>
        public int SliceSizeOfBar;              //pixel
        public int PatternType;                 //0: Frame, 1: Cross, 2: Frame and Cross
        public int BackgroundColorR;           //back ground color (R)
        public int BackgroundColorG;           //back ground color (G)
        public int BackgroundColorB;           //back ground color (B)
        public String BmpImage;                //picture(BMP) for back ground image
        //Auto erase when touch point is outside of bar
        public bool EraseIfOutOfBar;
        /// <summary>
        /// Its DeviceInfoList, filled by ScanDeviceControlList during load, is searched when the
        /// touch or pen device is first opened in WndProc.
        /// </summary>
        private DeviceManager device_manager = new DeviceManager();

        /// <summary>
        /// Opened on the first raw input message of the matching kind and reused afterwards;
        /// NullDevice is treated the same as null and retried.
        /// </summary>
        private Drawing.Device.SolroviaDevice _device = null;
        private Drawing.Device.SolroviaPenDevice _devicePen = null;


        /// <summary>
        /// Producer/consumer queues: WndProc appends reports on the UI thread and
        /// RefreshTimer_Elapsed processes and then clears them. Both sides hold GraphicLock so that
        /// no report is added while the queue is being walked or cleared.
        /// </summary>
        private List<TouchReport> TouchReportToDrawList = new List<TouchReport>(100);
        private List<PenReport> PenReportToDrawList = new List<PenReport>(100);
                
        /// <summary>
        /// Both timers are created disabled in the constructor; the load handler starts them.
        /// RefreshTimer runs the 30 ms drawing pass and TickTimer runs the one-second status and
        /// close check.
        /// </summary>
        private System.Timers.Timer RefreshTimer;
        private System.Timers.Timer TickTimer;
        /// <summary>
        /// Guards the report queues and _BGfx. C# lock is re-entrant on the same thread, so the
        /// nested locks in DrawArea and DrawPenArea, reached while RefreshTimer_Elapsed already
        /// holds the lock, do not deadlock.
        /// </summary>
        private readonly object GraphicLock = new object();

        private StringFormat ValueStringFormat = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private readonly Font StatusFont = new Font("Arial", 14, FontStyle.Bold);
        /// <summary>
        /// Status line drawn by OnPaint, rebuilt once a second by DisplayDrawStatus and reset to
        /// empty by ClearDrawing.
        /// </summary>
        private String paintStatus;

        /// <summary>
        /// Corner squares at the two ends of each diagonal bar. A point that misses the diagonal
        /// polygon but lands in one of these squares still counts as inside, so the corner
        /// triangles left uncovered by the bar's slanted ends do not count against the user.
        /// </summary>
        private PointF[] BackSlashNoJudgementArea0;
        private PointF[] BackSlashNoJudgementArea1;
        private PointF[] SlashNoJudgementArea0;
        private PointF[] SlashNoJudgementArea1;
        #endregion

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Sets up a borderless, maximized, topmost window and creates both timers disabled. All
        /// geometry and device work is left to the load handler, which needs the final form size.
        /// </summary>
        public FormDrawFillBars()
        {
            InitializeComponent();

            _stage = 0;
            _closeForm = false;
            _testComplete = false;
            this.Location = new Point(0, 0);
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;

            this.ContextMenu = new ContextMenu();
            // The Exit menu item goes through ReturnMsg, the same path as Esc, so an unfinished
            // run ends as user-canceled.
            this.ContextMenu.MenuItems.Add("Exit", (s, e) => { ReturnMsg(); });

            RefreshTimer = new System.Timers.Timer(30);
            RefreshTimer.Elapsed += new ElapsedEventHandler(RefreshTimer_Elapsed);
            RefreshTimer.AutoReset = true;
            RefreshTimer.Enabled = false;

            TickTimer = new System.Timers.Timer(1000);
            TickTimer.Elapsed += new ElapsedEventHandler(timerCheck_Tick);
            TickTimer.AutoReset = true;
            TickTimer.Enabled = false;

            this.TopMost = true;
        }

        #region Sequences for Sets

        /*
        * Method: RefreshTimer_Elapsed
        * Desc: timer elapse event handler.
        * Specification: Processes the queued touch and pen reports and fills the touched slices of the current bar.
        * Clears the bar when a point falls outside it and erasing is enabled.
        * If the current bar is complete, change the _stage and draw the next one.
        * Pre: The timer has elapsed.
        * Post: _stage is updated; the filled slices are updated.
        */
        private void RefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The whole pass runs under GraphicLock, so WndProc cannot append reports between
            // processing them and clearing the lists.
            lock (GraphicLock)
            {
                foreach (TouchReport r in TouchReportToDrawList)
                {
                    if (r != null)
                    {
                        // Touch point ids run from 1 to MaxPoints, so index + 1 is probed and ids
                        // not present in this report come back null.
                        for (int index = 0; index < r.MaxPoints; index++)
                        {
                            TouchPoint? tpNullable = r.FindPointById((index + 1));

                            if (tpNullable != null)
                            {
                                TouchPoint tp = tpNullable.Value;

                                // A point without the up bit only triggers the completion check. A
                                // point with the up bit goes through the in-area test, which
                                // either erases the bar's progress or paints its filled slices.
                                if ((tp.flags & (UInt32)TouchFingerState.TOUCHINPUTMASKF_UP) == 0)
                                {
                                    FillBarAdvancedCondtion();
                                } else {
                                    bool inArea = false;
                                    CheckPointsInArea(r, ref inArea);

                                    if (inArea == false)
                                    {
                                        if (EraseIfOutOfBar)
                                        {
                                            ClearAreas();
                                        }
                                        else
                                        {
                                            DrawArea(r);
                                        }
                                    }
                                    else
                                    {
                                        DrawArea(r);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each pen report is tested once. Unless it is erased for leaving the bar, it is
                // painted and then followed by the completion check.
                foreach (PenReport r in PenReportToDrawList)
                {
                    if (r != null)
                    {
                        bool inArea = false;
                        CheckPenPointsInArea(r, ref inArea);

                        if (inArea == false)
                        {
                            if (EraseIfOutOfBar)
                            {
                                ClearAreas();
                            }
                            else
                            {
                                DrawPenArea(r);
                                FillBarAdvancedCondtion();
                            }
                        }
                        else
                        {
                            DrawPenArea(r);
                            FillBarAdvancedCondtion();
                        }
                    }
                }

                // Requests a repaint so that OnPaint copies the updated buffer. The queues are
                // cleared afterwards, still under the lock, so each report is handled exactly
                // once.
                this.Invalidate();

                TouchReportToDrawList.Clear();
                PenReportToDrawList.Clear();
            }
        }

        private void FormDrawFillBars_Load(object sender, EventArgs e)
        {
            this.DoubleBuffered = true;
            // RefreshTimer starts before the geometry exists, but it only has work once WndProc
            // has queued reports, and raw input is registered later in this method.
            RefreshTimer.Start();

            _BGfxContext = BufferedGraphicsManager.Current;
            using (Graphics g = this.CreateGraphics())
            {
                // The buffer is sized to the form's Width and Height at load time, and all later
                // coordinate mapping and bar geometry assume that same size.
                _BGfx = _BGfxContext.Allocate(g, new Rectangle(0, 0, this.Width, this.Height));
            }
            SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);
            UpdateStyles();
            
            // The array length has to match what SetDrawArea assigns: 4 edge bars, 2 diagonals, or
            // 4 + 2 for the combined pattern.
            switch (PatternType)
            {
                case 0:
                    Areas = new BaseAreaWithSlices[4];
                    break;
                case 1:
                    Areas = new BaseAreaWithSlices[2];
                    break;
                case 2:
                    Areas = new BaseAreaWithSlices[6];
                    break;
            }

            if (EventType == (int)Event_Type.ET_PEN)
            {
                PenInput.RegisterPenInput(this.Handle);
            }
            else if (EventType == (int)Event_Type.ET_TOUCH)
            {
                TouchInput.RegisterTouchInput(this.Handle);
            }
            else
            {
                TouchInput.RegisterTouchInput(this.Handle);
                PenInput.RegisterPenInput(this.Handle);
            }

            // Converts panel units to pixels with rounding up. For example, DwPathHei 100 on a
            // 1080-pixel-high form with TpHeight 4096 gives 100 × 1080 / 4096 ≈ 26.37, which
            // becomes 27.
            DwPathHei = (int)Math.Ceiling((DwPathHei * (float)this.Height / TpHeight));
            DwPathWid = (int)Math.Ceiling((DwPathWid * (float)this.Width / TpWidth));

            // The order matters: SetCoordinate needs the converted path sizes, SetDrawArea needs
            // the coordinates, and ClearDrawing draws Areas[0], so all three must run in this
            // sequence.
            this.SetCoordinate();
            this.SetDrawArea();
            ClearDrawing();

            device_manager.ScanDeviceControlList();

            // Called once directly so the countdown text is in place before the first one-second
            // tick.
            timerCheck_Tick(null, null);

            TickTimer.Enabled = true;
            TickTimer.Start();
        }

        /// <summary>
        /// Copies the off-screen buffer to the window, then draws the yellow status text centered
        /// horizontally, just below the top grid line _y1.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            lock (GraphicLock)
            {
                if (_BGfx != null)
                    _BGfx.Render(e.Graphics);

                SizeF messageSize = new SizeF();
                // The measured size becomes the text rectangle, and the center-aligned format
                // places the string inside it.
                messageSize = e.Graphics.MeasureString(paintStatus, StatusFont);
                var messageX = (this.Width - messageSize.Width) / 2;
                var messageY = _y1 + 2;

                RectangleF messageRect = new RectangleF(new PointF(messageX, messageY), messageSize);

                e.Graphics.DrawString(paintStatus,
                    StatusFont, Brushes.Yellow, messageRect, ValueStringFormat);
            }
        }

        private void FormDrawFillBars_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                ReturnMsg();
            }
        }

        /// <summary>
        /// Runs on the TickTimer thread every second, and once directly from the load handler.
        /// _testComplete is turned into a close request here, so a pass closes the form on the next
        /// tick.
        /// </summary>
        private void timerCheck_Tick(object sender, ElapsedEventArgs e)
        {
            this.Invalidate();

            if (_testComplete == true)
                _closeForm = true;

            // Skips an overlapping tick while one is still busy, unless a close is pending; a
            // pending close always reaches ReturnMsg.
            if (_closeForm == false && _timerBusy)
                return;

            _timerBusy = true;

            if (_closeForm)
                ReturnMsg();
            else
                DisplayDrawStatus();

            _timerBusy = false;
        }

        /// <summary>
        /// Single exit path for pass, timeout, Esc and the menu. It stops both timers first so no
        /// further draw or tick work starts, then closes the form on the UI thread.
        /// </summary>
        private void ReturnMsg()
        {
            TickTimer.Enabled = false;
            RefreshTimer.Enabled = false;

            // An empty RetMsg means neither PASS nor the time-up failure was recorded, so the run
            // is reported as canceled.
            if (RetMsg == "")
            {
                RetMsg = "FAIL (User Canceled)";
            }

            if (this.IsDisposed == false)
            {
                // Close is marshalled with Invoke when called from the TickTimer thread, because
                // the form must be closed on the thread that owns it.
                if (this.InvokeRequired)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.Close();
                    });
                }
                else
                {
                    this.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Routes raw input to the report queues and passes every other message to the base class,
        /// with one exception below.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_UPDATEUISTATE = 0x128;
            const int WM_INPUT = 0xFF;

            // This message returns before base.WndProc, so its default handling never runs for
            // this form.
            if (m.Msg == WM_UPDATEUISTATE)
            {
                return;
            }

            if (m.Msg == WM_INPUT)
            {
                RawInputInfo rawInput = RawInputInfo.FromMessage(ref m);

                if (rawInput != null)
                {
                    // The first byte of the raw report is compared with the Target_Device values
                    // to decide whether the message goes down the touch path or the pen path.
                    if (rawInput.RawInputReport[0] == (int)Target_Device.TD_TOUCH)
                    {
                        if ((_device == null) || (_device == SolroviaDevice.NullDevice))
                        {
                            // The device is opened from the scanned device list and the path in
                            // the message, and only while no device is held yet.
                            SolroviaDevice.TryOpenSolroviaDevice(device_manager.DeviceInfoList, rawInput.DevicePathName, ref _device);
                        }

                        if (_device == null)
                        {
                            return;
                        }

                        // Parsing is repeated on every message before the reports are extracted
                        // from the raw input.
                        _device.ParseHidLinkCollectionNodes();

                        SelsaTia.TouchReport[] reports = SelsaTia.TouchInput.GetTouchReports(rawInput, _device);

                        // When no report can be extracted, the method returns early, so
                        // base.WndProc is not called for this message.
                        if (reports == null)
                        {
                            return;
                        }

                        if (reports != null)
                        {
                            lock (GraphicLock)
                            {
                                // Reports are only queued here; drawing happens on the next
                                // RefreshTimer pass.
                                TouchReportToDrawList.AddRange(reports);
                            }
                        }
                    }
                    else if (rawInput.RawInputReport[0] == (int)Target_Device.TD_PEN)
                    {
                        if ((_devicePen == null) || (_devicePen == SolroviaPenDevice.NullDevice))
                        {
                            SolroviaPenDevice.TryOpenSolroviaPenDevice(device_manager.DeviceInfoList, rawInput.DevicePathName, ref _devicePen);
                        }

                        if (_devicePen == null)
                        {
                            return;
                        }

                        _devicePen.ParseHidLinkCollectionNodes();

                        PenReport[] reports = PenInput.GetPenReports(rawInput, _devicePen);

                        if (reports == null)
                        {
                            return;
                        }

                        if (reports != null)
                        {
                            lock (GraphicLock)
                            {
                                PenReportToDrawList.AddRange(reports);
                            }
                        }
                    }
                }
            }

            base.WndProc(ref m);
        }

        //============================= FillBars Methods ===========================//
        private void FillBarAdvancedCondtion()
        {
            // Asks the current bar whether all its slices are done. On the last bar this records
            // PASS exactly once, guarded by _testComplete; otherwise it moves on to the next bar.
            if (Areas[_stage].AreaComplete())
            {
                if (_stage == Areas.Length - 1)
                {
                    if ((_stage + 1) >= Areas.Length && _testComplete == false)
                    {
                        this.Invalidate();
                        _stage = 0;
                        RetMsg = "PASS";
                        _testComplete = true;
                    }
                }
                else
                {
                    _stage += 1;
                }

                // Draws the bar now selected by _stage. After a pass, DrawBkgnd draws nothing
                // because _testComplete is set.
                DrawBkgnd();
            }
        }

        private void FormDrawFillBars_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Unregisters the same input kinds the load handler registered, chosen by the same
        /// EventType test, and empties the device list. Any error is shown in a message box rather
        /// than thrown.
        /// </summary>
        private void FormDrawFillBars_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (EventType == (int)Event_Type.ET_PEN)
                {
                    PenInput.UnregisterPenInput(this.Handle);
                }
                else if (EventType == (int)Event_Type.ET_TOUCH)
                {
                    TouchInput.UnregisterTouchInput(this.Handle);
                }
                else
                {
                    TouchInput.UnregisterTouchInput(this.Handle);
                    PenInput.UnregisterPenInput(this.Handle);
                }
                device_manager.DeviceInfoList.Clear();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clamps a point to stay one pixel inside the form. For example, with Width 1920, x = 0
        /// becomes 1 and x = 1919 or 1920 becomes 1918, so edge touches still fall inside the outer
        /// bars.
        /// </summary>
        private void FineTunePoint(ref int x, ref int y)
        {
            if (x < 1)
            {
                x = 1;
            }
            if (x >= (this.Width - 1))
            {
                x = this.Width - 2;
            }

            if (y < 1)
            {
                y = 1;
            }
            if (y >= (this.Height - 1))
            {
                y = this.Height - 2;
            }
        }

        /// <summary>
        /// Maps each touch from normalized panel coordinates to client pixels for the current
        /// screen rotation, rounding up. In the default orientation, X = 0.5 on a 1920-pixel-wide
        /// form gives 960. Because inArea is overwritten on each pass of the loop, the last touch
        /// in the report decides the result.
        /// </summary>
        private void CheckPointsInArea(SelsaTia.TouchReport r, ref bool inArea)
        {
            for (int i = 0; i < r.NumTouches; i++)
            {
                int pointX, pointY;

                if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle90)
                {
                    // At 90 degrees the panel axes are swapped, and the panel Y runs against the
                    // screen X, hence Width minus the scaled value.
                    pointX = this.Width - (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Width);
                    pointY = (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle180)
                {
                    pointX = this.Width - (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Width);
                    pointY = this.Height - (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle270)
                {
                    pointX = (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Width);
                    pointY = this.Height - (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Height);
                }
                else // ScreenOrientation.Default
                {
                    pointX = (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Width);
                    pointY = (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Height);
                }

                FineTunePoint(ref pointX, ref pointY);

                // Tests the point against the four-vertex outline of the current bar.
                inArea = PositionAlgorithmHelper.PositionPnpoly(Areas[_stage].AreaByPoints, new Point(pointX, pointY), 4);

                string curSliceType = Areas[_stage].GetCurrentAreaType();
                // Only the diagonal bars have tolerance corners. For any area type other than
                // "BackSlash" or "Slash", b0 and b1 stay false and the miss stands.
                if (!inArea && !curSliceType.Equals("NotSlash"))
                {
                    bool b0 = false;
                    bool b1 = false;

                    if (curSliceType.Equals("BackSlash"))
                    {
                        b0 = PositionAlgorithmHelper.PositionPnpoly(BackSlashNoJudgementArea0, new Point(pointX, pointY), 4);
                        b1 = PositionAlgorithmHelper.PositionPnpoly(BackSlashNoJudgementArea1, new Point(pointX, pointY), 4);
                    }
                    else if (curSliceType.Equals("Slash"))
                    {
                        b0 = PositionAlgorithmHelper.PositionPnpoly(SlashNoJudgementArea0, new Point(pointX, pointY), 4);
                        b1 = PositionAlgorithmHelper.PositionPnpoly(SlashNoJudgementArea1, new Point(pointX, pointY), 4);
                    }

                    if (b0 || b1)
                    {
                        inArea = true;
                    }
                }
            }
        }

        /// <summary>
        /// Pen version of CheckPointsInArea, for one position per report. It uses Math.Round
        /// instead of rounding up, so the same position can land one pixel apart: 0.5001 × 1920 =
        /// 960.19 gives 960 here but 961 for touch.
        /// </summary>
        private void CheckPenPointsInArea(SelsaTia.PenReport r, ref bool inArea)
        {
            int pointX, pointY;

            if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle90)
            {
                pointX = (int)Math.Round(this.Width - r.NormalizedPosition.Y * this.Width);
                pointY = (int)Math.Round(r.NormalizedPosition.X * this.Height);
            }
            else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle180)
            {
                pointX = (int)Math.Round(this.Width - r.NormalizedPosition.X * this.Width);
                pointY = (int)Math.Round(this.Height - r.NormalizedPosition.Y * this.Height);
            }
            else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle270)
            {
                pointX = (int)Math.Round(r.NormalizedPosition.Y * this.Width);
                pointY = (int)Math.Round(this.Height - r.NormalizedPosition.X * this.Height);
            }
            else // ScreenOrientation.Default
            {
                pointX = (int)Math.Round(r.NormalizedPosition.X * this.Width);
                pointY = (int)Math.Round(r.NormalizedPosition.Y * this.Height);
            }

            FineTunePoint(ref pointX, ref pointY);

            inArea = PositionAlgorithmHelper.PositionPnpoly(Areas[_stage].AreaByPoints, new Point(pointX, pointY), 4);

            string curSliceType = Areas[_stage].GetCurrentAreaType();
            if (!inArea && !curSliceType.Equals("NotSlash"))
            {
                bool b0 = false;
                bool b1 = false;

                if (curSliceType.Equals("BackSlash"))
                {
                    b0 = PositionAlgorithmHelper.PositionPnpoly(BackSlashNoJudgementArea0, new Point(pointX, pointY), 4);
                    b1 = PositionAlgorithmHelper.PositionPnpoly(BackSlashNoJudgementArea1, new Point(pointX, pointY), 4);
                }
                else if (curSliceType.Equals("Slash"))
                {
                    b0 = PositionAlgorithmHelper.PositionPnpoly(SlashNoJudgementArea0, new Point(pointX, pointY), 4);
                    b1 = PositionAlgorithmHelper.PositionPnpoly(SlashNoJudgementArea1, new Point(pointX, pointY), 4);
                }

                if (b0 || b1)
                {
                    inArea = true;
                }
            }
        }

        /// <summary>
        /// Maps each touch to pixels exactly as CheckPointsInArea does. When GetNeedDrawArea
        /// returns a non-null result for the point, every slice of the current bar whose Filled is
        /// set is repainted in cyan into the buffer. Drawing errors are swallowed so that one bad
        /// polygon does not stop the pass.
        /// </summary>
        private void DrawArea(SelsaTia.TouchReport r)
        {
            for (int i = 0; i < r.NumTouches; i++)
            {
                int pointX, pointY;

                if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle90)
                {
                    pointX = this.Width - (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Width);
                    pointY = (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle180)
                {
                    pointX = this.Width - (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Width);
                    pointY = this.Height - (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle270)
                {
                    pointX = (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Width);
                    pointY = this.Height - (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Height);
                }
                else // ScreenOrientation.Default
                {
                    pointX = (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Width);
                    pointY = (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Height);
                }

                FineTunePoint(ref pointX, ref pointY);


                if (Areas[_stage].GetNeedDrawArea(new Point(pointX, pointY)) != null)
                {
                    foreach (BaseSliceArea slice in Areas[_stage].Slices)
                    {
                        if (slice.Filled)
                        {
                            try
                            {
                                lock (GraphicLock)
                                {
                                    _BGfx?.Graphics.FillPolygon(Brushes.Cyan, slice.AreaByPoints);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as DrawArea for a single pen position, but slices are painted dark orange and only
        /// while the report's Tip flag is set.
        /// </summary>
        private void DrawPenArea(SelsaTia.PenReport r)
        {
            int pointX, pointY;

            if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle90)
            {
                pointX = (int)Math.Round(this.Width - r.NormalizedPosition.Y * this.Width);
                pointY = (int)Math.Round(r.NormalizedPosition.X * this.Height);
            }
            else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle180)
            {
                pointX = (int)Math.Round(this.Width - r.NormalizedPosition.X * this.Width);
                pointY = (int)Math.Round(this.Height - r.NormalizedPosition.Y * this.Height);
            }
            else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle270)
            {
                pointX = (int)Math.Round(r.NormalizedPosition.Y * this.Width);
                pointY = (int)Math.Round(this.Height - r.NormalizedPosition.X * this.Height);
            }
            else // ScreenOrientation.Default
            {
                pointX = (int)Math.Round(r.NormalizedPosition.X * this.Width);
                pointY = (int)Math.Round(r.NormalizedPosition.Y * this.Height);
            }

            FineTunePoint(ref pointX, ref pointY);


            if (Areas[_stage].GetNeedDrawArea(new Point(pointX, pointY)) != null)
            {
                foreach (BaseSliceArea slice in Areas[_stage].Slices)
                {
                    if (slice.Filled)
                    {
                        try
                        {
                            if (r.Tip == true)
                            {
                                lock (GraphicLock)
                                {
                                    _BGfx?.Graphics.FillPolygon(Brushes.DarkOrange, slice.AreaByPoints);
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the current bar's slice state and redraws the bar, undoing its progress; _stage
        /// itself is not changed.
        /// </summary>
        private void ClearAreas()
        {
            Areas[_stage].ClearSliceAreas();
            DrawBkgnd();
        }

        /// <summary>
        /// The timers are disposed before the buffer. The buffer is disposed and nulled under
        /// GraphicLock, so the null-conditional draw calls skip it instead of touching a disposed
        /// object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                RefreshTimer?.Dispose();
                TickTimer?.Dispose();
                lock (GraphicLock)
                {
                    _BGfx?.Dispose();
                    _BGfx = null;
                }
                StatusFont.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDrawFillBars
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(782, 496);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDrawFillBars";
            this.Text = "FormDrawFillBars";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDrawFillBars_FormClosed);
            this.Load += new System.EventHandler(this.FormDrawFillBars_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormDrawFillBars_Paint);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormDrawFillBars_KeyPress);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Seconds left use integer division of the elapsed milliseconds. With TimeLimit 60 and
        /// 12,345 ms elapsed: 60 − 12 = 48. The value is clamped at 0, and at zero, if the test has
        /// not already passed, the time-up failure is recorded and _closeForm makes the next tick
        /// close the form.
        /// </summary>
        private void DisplayDrawStatus()
        {
            long timeRemaining = TimeLimit - (TimeStart.ElapsedMilliseconds / 1000);
            if (timeRemaining < 0)
            {
                timeRemaining = 0;
            }

            string strMsg = "";

            if (timeRemaining <= 0 && _testComplete == false)
            {
                RetMsg = "FAIL (Time is up.)";
                strMsg = "Time is up !! Press [ESC] key to exit.\r\n";
                _closeForm = true;
            }

            if (EventType == (int)Event_Type.ET_PEN)
            {
                paintStatus = strMsg + "Pen Drawing Test:  Time Left : " + timeRemaining.ToString() + " sec";
            }
            else
            {
                paintStatus = strMsg + "Touch Drawing Test:  Time Left : " + timeRemaining.ToString() + " sec";
            }
        }

        /// <summary>
        /// Once the time-up failure is recorded, the reset is skipped so that result is kept.
        /// Otherwise it clears the status and result, repaints, draws the current bar and restarts
        /// the countdown.
        /// </summary>
        private void ClearDrawing()
        {
            if (RetMsg.Contains("Time is up") == false)
            {
                paintStatus = "";
                RetMsg = "";

                this.Refresh();

                DrawBkgnd();
                TimeStart.Restart();
            }
        }

        /// <summary>
        /// Paints the background chosen by BackGroundType, then fills the given bar polygon with
        /// the given color. For type 1 the image is loaded from disk on every call and BackColor
        /// takes the image's top-left pixel; if loading fails, BackColor falls back to black and no
        /// image is drawn.
        /// </summary>
        private void DrawPathAndBkgnd(PointF[] area, Color color)
        {
            lock (GraphicLock)
            {
                Graphics g = _BGfx?.Graphics;

                if (BackGroundType == 0)
                {
                    //Draw Pure Background Color
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(BackgroundColorR, BackgroundColorG, BackgroundColorB)))
                    {
                        g?.FillRectangle(brush, 0, 0, Width, Height);
                    }
                }

                if (BackGroundType == 1)
                {
                    //Draw Image as Background
                    try
                    {
                        using (Image img = Image.FromFile(BmpImage))
                        using (Bitmap bmp = new Bitmap(img))
                        {
                            this.BackColor = bmp.GetPixel(0, 0);

                            g?.DrawImage(img, 0, 0);
                        }
                    }
                    catch
                    {
                        this.BackColor = Color.FromArgb(0, 0, 0);
                    }
                }

                using (SolidBrush areaBrush = new SolidBrush(color))
                    g?.FillPolygon(areaBrush, area);
            }
        }

        /// <summary>
        /// Draws only while _stage is a valid index and the test is not yet complete, so nothing is
        /// drawn after a pass.
        /// </summary>
        private void DrawBkgnd()
        {
            //Darw next area
            if (_stage < Areas.Length && _testComplete == false)
            {
                if (TransparentPath)
                {
                    DrawFrameAndBkgnd(Areas[_stage].AreaByPoints);
                }
                else
                {
                    DrawPathAndBkgnd(Areas[_stage].AreaByPoints, Color.Gray);
                }
            }
        }

        /// <summary>
        /// Same background handling as DrawPathAndBkgnd, except that type 0 also sets BackColor;
        /// the bar is then drawn as a one-pixel forest-green outline instead of a filled shape.
        /// </summary>
        private void DrawFrameAndBkgnd(PointF[] area)
        {
            lock (GraphicLock)
            {
                Graphics g = _BGfx?.Graphics;

                if (BackGroundType == 0)
                {
                    this.BackColor = Color.FromArgb(BackgroundColorR, BackgroundColorG, BackgroundColorB);

                    //Draw Pure Background Color
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(BackgroundColorR, BackgroundColorG, BackgroundColorB)))
                    {
                        g?.FillRectangle(brush, 0, 0, Width, Height);
                    }
                }

                if (BackGroundType == 1)
                {
                    //Draw Image as Background
                    try
                    {
                        using (Image img = Image.FromFile(BmpImage))
                        using (Bitmap bmp = new Bitmap(img))
                        {
                            this.BackColor = bmp.GetPixel(0, 0);

                            g?.DrawImage(img, 0, 0);
                        }
                    }
                    catch
                    {
                        this.BackColor = Color.FromArgb(0, 0, 0);
                    }
                }

                using (Pen pen = new Pen(Color.ForestGreen, 1.0f))
                {
                    g?.DrawPolygon(pen, area);
                }
            }
        }

        /// <summary>
        /// Chooses black or white text by weighted luminance. For example, mid-gray (128, 128, 128)
        /// gives 128 / 255 ≈ 0.502, which is above 0.5, so the result is black.
        /// </summary>
        private Color ContrastColor(Color color)
        {
            int d = 0;

            // Algorithm
            double a = (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;

            if (a > 0.5)
            {
                d = 0;  // bright colors - black font
            }
            else
            {
                d = 255;  // dark colors - white font
            }

            return Color.FromArgb(d, d, d);
        }

        /// <summary>
        /// Example: a 1920-pixel-wide form with DwPathWid 27 gives x values 0, 27, 1893 and 1920.
        /// The y values follow the same pattern using DwPathHei and Height.
        /// </summary>
        private void SetCoordinate()
        {
            _x0 = 0;
            _x1 = DwPathWid;
            _x2 = this.Width - DwPathWid;
            _x3 = this.Width;

            _y0 = 0;
            _y1 = DwPathHei;
            _y2 = this.Height - DwPathHei;
            _y3 = this.Height;
        }

        /// <summary>
        /// Builds four edge bars in clockwise order (top, right, bottom, left), then the two
        /// diagonals in Areas[4] and Areas[5].
        /// </summary>
        private void SetRectangleAndCrossArea()
        {
            int allFingerWidth = _x3;       //Surface Width
            int allFingerHeigth = _y3;      //Surface Heigth

            //FingerArea1: Left-top Edge
            float arealeftPointX = _x0;
            float arealeftPointY = _y0;
            float areaWidth = _x3 - _x0;
            float areaHeigth = _y1 - _y0;
            RectangleF fingerArea1 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            Areas[0] = new RectangleWithSlices(fingerArea1, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            //FingerArea2: Right-top Edge
            arealeftPointX = _x2;
            arealeftPointY = _y0;
            areaWidth = _x3 - _x2;
            areaHeigth = _y3 - _y0;
            RectangleF fingerArea2 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            // Vertical bars scale the slice size by Height / Width using integer math, multiplying
            // first. For example, 40 × 1080 / 1920 = 43200 / 1920, which gives 22.
            Areas[1] = new RectangleWithSlices(fingerArea2, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * allFingerHeigth / allFingerWidth);

            //FingerArea3: Right-bottom Edge
            arealeftPointX = _x0;
            arealeftPointY = _y2;
            areaWidth = _x3 - _x0;
            areaHeigth = _y3 - _y2;
            RectangleF fingerArea3 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            Areas[2] = new RectangleWithSlices(fingerArea3, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            //FingerArea4: Left-bottom Edge
            arealeftPointX = _x0;
            arealeftPointY = _y0;
            areaWidth = _x1 - _x0;
            areaHeigth = _y3 - _y0;
            RectangleF fingerArea4 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            Areas[3] = new RectangleWithSlices(fingerArea4, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * allFingerHeigth / allFingerWidth);

            //Cross Bar
            PointF a0 = new PointF(_x1, _y0);
            PointF a1 = new PointF(_x3, _y2);
            PointF a2 = new PointF(_x2, _y3);
            PointF a3 = new PointF(_x0, _y1);
            PointF[] pointList0 = new[] { a0, a1, a2, a3 };
            // The diagonal slice value is the integer hypotenuse of the horizontal and vertical
            // values. With 40 and 22, √(1600 + 484) = √2084 ≈ 45.65, which gives 45.
            int cnt = (int)Math.Sqrt(Math.Pow(SliceSizeOfBar, 2) + Math.Pow(SliceSizeOfBar * allFingerHeigth / allFingerWidth, 2));
            Areas[4] = new SlashWithSlices(pointList0, SlashWithSlices.SlashType.BackSlash, cnt);

            // The slash band mirrors the backslash band, running from the top-right corner to the
            // bottom-left corner.
            a0 = new PointF(_x2, _y0);
            a1 = new PointF(_x0, _y2);
            a2 = new PointF(_x1, _y3);
            a3 = new PointF(_x3, _y1);
            PointF[] pointList1 = new[] { a0, a1, a2, a3 };
            Areas[5] = new SlashWithSlices(pointList1, SlashWithSlices.SlashType.Slash, cnt);
        }

        /// <summary>
        /// Diagonal-only pattern: the same two bands as in the combined pattern, placed at indices
        /// 0 and 1.
        /// </summary>
        private void SetCrossArea()
        {
            int allFingerWidth = _x3;
            int allFingerHeigth = _y3;

            //Cross Bar
            PointF a0 = new PointF(_x1, _y0);
            PointF a1 = new PointF(_x3, _y2);
            PointF a2 = new PointF(_x2, _y3);
            PointF a3 = new PointF(_x0, _y1);
            PointF[] pointList0 = new[] { a0, a1, a2, a3 };
            int cnt = (int)Math.Sqrt(Math.Pow(SliceSizeOfBar, 2) + Math.Pow(SliceSizeOfBar * allFingerHeigth / allFingerWidth, 2));
            Areas[0] = new SlashWithSlices(pointList0, SlashWithSlices.SlashType.BackSlash, cnt);

            a0 = new PointF(_x2, _y0);
            a1 = new PointF(_x0, _y2);
            a2 = new PointF(_x1, _y3);
            a3 = new PointF(_x3, _y1);
            PointF[] pointList1 = new[] { a0, a1, a2, a3 };
            Areas[1] = new SlashWithSlices(pointList1, SlashWithSlices.SlashType.Slash, cnt);
        }

        /// <summary>
        /// The top-left and bottom-right corner squares, one at each end of the backslash band.
        /// </summary>
        private void SetBackSlashNoJudgmentArea()
        {
            PointF b0 = new PointF(_x0, _y0);
            PointF b1 = new PointF(_x1, _y0);
            PointF b2 = new PointF(_x1, _y1);
            PointF b3 = new PointF(_x0, _y1);
            BackSlashNoJudgementArea0 = new[] { b0, b1, b2, b3 };

            b0 = new PointF(_x2, _y2);
            b1 = new PointF(_x3, _y2);
            b2 = new PointF(_x3, _y3);
            b3 = new PointF(_x2, _y3);
            BackSlashNoJudgementArea1 = new[] { b0, b1, b2, b3 };
        }

        /// <summary>
        /// The top-right and bottom-left corner squares, one at each end of the slash band.
        /// </summary>
        private void SetSlashNoJudgmentArea()
        {
            PointF b0 = new PointF(_x2, _y0);
            PointF b1 = new PointF(_x3, _y0);
            PointF b2 = new PointF(_x3, _y1);
            PointF b3 = new PointF(_x2, _y1);
            SlashNoJudgementArea0 = new[] { b0, b1, b2, b3 };

            b0 = new PointF(_x0, _y2);
            b1 = new PointF(_x1, _y2);
            b2 = new PointF(_x1, _y3);
            b3 = new PointF(_x0, _y3);
            SlashNoJudgementArea1 = new[] { b0, b1, b2, b3 };
        }

        /// <summary>
        /// Edge-only pattern: the same four bars, in the same order and with the same slice values,
        /// as the first half of SetRectangleAndCrossArea.
        /// </summary>
        private void SetRectangleArea()
        {
            int allFingerWidth = _x3;
            int allFingerHeigth = _y3;

            //FingerArea1: Left-top Edge
            float arealeftPointX = _x0;
            float arealeftPointY = _y0;
            float areaWidth = _x3 - _x0;
            float areaHeigth = _y1 - _y0;
            RectangleF fingerArea1 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            Areas[0] = new RectangleWithSlices(fingerArea1, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            //FingerArea2: Right-top Edge
            arealeftPointX = _x2;
            arealeftPointY = _y0;
            areaWidth = _x3 - _x2;
            areaHeigth = _y3 - _y0;
            RectangleF fingerArea2 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            Areas[1] = new RectangleWithSlices(fingerArea2, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * allFingerHeigth / allFingerWidth);

            //FingerArea3: Right-bottom Edge
            arealeftPointX = _x0;
            arealeftPointY = _y2;
            areaWidth = _x3 - _x0;
            areaHeigth = _y3 - _y2;
            RectangleF fingerArea3 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            Areas[2] = new RectangleWithSlices(fingerArea3, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            //FingerArea4: Left-bottom Edge
            arealeftPointX = _x0;
            arealeftPointY = _y0;
            areaWidth = _x1 - _x0;
            areaHeigth = _y3 - _y0;
            RectangleF fingerArea4 = new System.Drawing.RectangleF(arealeftPointX, arealeftPointY, areaWidth, areaHeigth);
            Areas[3] = new RectangleWithSlices(fingerArea4, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * allFingerHeigth / allFingerWidth);
        }

        /// <summary>
        /// The cases must match the array sizes chosen in the load handler. The patterns that
        /// include diagonals also build the tolerance corner squares, because the in-area checks
        /// read those squares whenever the current bar is a slash type.
        /// </summary>
        private void SetDrawArea()
        {
            switch (PatternType)
            {
                case 0:
                    SetRectangleArea();
                    break;

                case 1:
                    SetCrossArea();
                    SetBackSlashNoJudgmentArea();
                    SetSlashNoJudgmentArea();
                    break;

                case 2:
                    SetRectangleAndCrossArea();
                    SetBackSlashNoJudgmentArea();
                    SetSlashNoJudgmentArea();
                    break;
            }
        }
    }
}
