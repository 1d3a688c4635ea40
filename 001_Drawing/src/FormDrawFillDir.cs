/*
 * Runs a full-screen touch or pen drawing test in which the user fills a sequence of bar or
 * diagonal areas, one stage after another. WndProc collects raw-input touch reports into a shared
 * queue. A 30 ms timer drains that queue under GraphicLock and paints filled slices into an
 * off-screen buffer. When a point arrives with zero flags, it judges the current area, which
 * either advances or counts a failure. A 1 s timer updates the countdown text, fails an area whose
 * time runs out, and closes the form on pass or on too many failures, leaving the outcome in
 * RetMsg. Load must run first, since it sizes the bars, builds the areas and allocates the buffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Drawing.WindowsUsb;
using Drawing.Device;
using Drawing.SelsaTia;
using Drawing.Win32Api;

namespace Drawing
{
    public partial class FormDrawFillDir : Form
    {
        /// <summary>
        /// Value of the Windows WM_UPDATEUISTATE message; WndProc drops it before base handling.
        /// </summary>
        private const int WM_UPDATEUISTATE = 0x0128;

        /// <summary>
        /// Chooses which raw input Load registers and FormClosed unregisters: pen, touch, or both
        /// for any other value.
        /// </summary>
        public int EventType = (int)TouchMode.Touch;
        /// <summary>
        /// Bar thickness, given in touch-panel units and converted once in Load to pixels by
        /// scaling with the form size over TpWidth/TpHeight; it fixes the inner grid lines _x1,
        /// _x2, _y1 and _y2.
        /// </summary>
        public int DwPathWid;
        public int DwPathHei;
        /// <summary>
        /// Touch-panel extents, used only as divisors in that conversion.
        /// </summary>
        public int TpWidth;
        public int TpHeight;
        /// <summary>
        /// Seconds allowed per attempt, compared each tick with the whole seconds elapsed on
        /// TimeStart.
        /// </summary>
        public int TimeLimit;
        /// <summary>
        /// Failures allowed on one area; the counter resets whenever an area is completed, so the
        /// limit applies to each area separately.
        /// </summary>
        public int FailLimit;
        /// <summary>
        /// Slice size for horizontal bars; vertical bars and diagonal bands derive theirs from it
        /// and the form's aspect ratio.
        /// </summary>
        public int SliceSizeOfBar;
        /// <summary>
        /// Selects the layout and the stage count: 4 bars for RectDir, 2 diagonals for CrossDir,
        /// and all 6 for SquareCrossDir.
        /// </summary>
        public int PatternType; 
        /// <summary>
        /// Outcome after close: "PASS", a failure text, or the user-canceled text ReturnMsg fills
        /// in while it is still empty. ClearDrawing empties it during Load, so a value set before
        /// showing the form is discarded.
        /// </summary>
        public String RetMsg = "";
        public bool EraseIfOutOfBar;
        

        /// <summary>
        /// Back buffer that receives all drawing; OnPaint copies it to the screen. It is used under
        /// GraphicLock because the refresh timer draws from a pool thread.
        /// </summary>
        private BufferedGraphicsContext _BGfxContext;
        private BufferedGraphics _BGfx;
        /// <summary>
        /// Grid lines for each axis: 0, bar thickness, form size minus bar thickness, and form
        /// size. Every bar, band and corner zone is built from them.
        /// </summary>
        private int _x0, _x1, _x2, _x3, _y0, _y1, _y2, _y3;
        /// <summary>
        /// Zeroed and stopped after each judgment; WndProc restarts it on the first report after
        /// isFirst is set, so the countdown runs only while a stroke is in progress.
        /// </summary>
        private Stopwatch TimeStart = new Stopwatch();
        /// <summary>
        /// Opened lazily from the device path of the first touch report.
        /// </summary>
        private SolroviaDevice _device;
        private DeviceManager device_manager = new DeviceManager();
        /// <summary>
        /// Queue from WndProc on the UI thread to RefreshTimer_Elapsed on a pool thread; both sides
        /// touch it only under GraphicLock.
        /// </summary>
        private List<TouchReport> TouchReportToDrawList = new List<TouchReport>(100);
        private readonly object GraphicLock = new object();
        /// <summary>
        /// One area per stage, completed in index order and indexed by _stage.
        /// </summary>
        private BaseAreaWithSlices[] Areas;

        /// <summary>
        /// Close request, set on reaching FailLimit or when the tick sees _testComplete; the next
        /// tick performs the close.
        /// </summary>
        private bool _closeForm;
        /// <summary>
        /// Lets a tick skip its work while a previous tick is still running, unless a close is
        /// pending.
        /// </summary>
        private bool _timerBusy;
        private int _stage;
        private bool _testComplete;
        /// <summary>
        /// True until a report restarts TimeStart; set back to true by any zero-flags point.
        /// </summary>
        private bool isFirst = true;
        private int _currentFailTimes;
        private System.Timers.Timer RefreshTimer;
        private System.Timers.Timer TickTimer;
        private string paintStatus;

        #region test completion routine variables
        /// <summary>
        /// Highest filled slice index seen on the current area, and index of the last slice painted
        /// (-1 for none); together they make painting advance one slice at a time from slice 0.
        /// </summary>
        private int maxDrawCnt;
        private int preDrawCnt = -1;
        #endregion
        #region fillbar advanced skill drawing no count area variables
        /// <summary>
        /// Corner squares at both ends of each diagonal band. A zero-flags point inside one has its
        /// report drawn before the area is judged. These are built only for the cross patterns.
        /// </summary>
        private PointF[] BackSlashNoJudgementArea0;
        private PointF[] BackSlashNoJudgementArea1;
        private PointF[] SlashNoJudgementArea0;
        private PointF[] SlashNoJudgementArea1;
        /// <summary>
        /// Centers the status text both horizontally and vertically in its rectangle.
        /// </summary>
        private StringFormat ValueStringFormat = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        #endregion
        /// <summary>
        /// Makes the form maximized, borderless and topmost. The Exit context-menu item and the
        /// Escape key both route through ReturnMsg. Both timers are created disabled and Load
        /// starts them.
        /// </summary>
        public FormDrawFillDir()
        {
            InitializeComponent();
            _stage = 0;
            _closeForm = false;
            _testComplete = false;

            this.Location = new System.Drawing.Point(0, 0);
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ContextMenu = new ContextMenu();
            this.ContextMenu.MenuItems.Add("Exit", (s, e) => this.ReturnMsg());

            // 30 ms interval for draining queued touch reports.
            RefreshTimer = new System.Timers.Timer(30);
            RefreshTimer.Elapsed += RefreshTimer_Elapsed;
            RefreshTimer.AutoReset = true;
            RefreshTimer.Enabled = false;

            // One-second tick for the countdown, the timeout failure and closing.
            TickTimer = new System.Timers.Timer(1000);
            TickTimer.Elapsed += timerCheck_Tick;
            TickTimer.AutoReset = true;
            TickTimer.Enabled = false;

            this.TopMost = true;
        }

        /// <summary>
        /// Order matters here: bar thickness is converted before SetCoordinate, coordinates are set
        /// before SetDrawArea, and both the buffer and the areas must exist before ClearDrawing
        /// draws the first stage's background.
        /// </summary>
        private void FormDrawFillBars_Load(object sender, EventArgs e)
        {
            this.DoubleBuffered = true;
            RefreshTimer.Start();
            _BGfxContext = BufferedGraphicsManager.Current;
            using (Graphics graph = this.CreateGraphics())
            {
                // The buffer is sized to the form at load time and is not reallocated afterwards.
                _BGfx = _BGfxContext.Allocate(graph, new Rectangle(0, 0, this.Width, this.Height));
            }
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
            
            switch (this.PatternType)
            {
                case (int)PatternMode.RectDir:
                    Areas = new BaseAreaWithSlices[4];
                    break;
                case (int)PatternMode.CrossDir:
                    Areas = new BaseAreaWithSlices[2];
                    break;
                case (int)PatternMode.SquareCrossDir:
                    Areas = new BaseAreaWithSlices[6];
                    break;
            }
            if (EventType == (int)TouchMode.Pen)
                PenInput.RegisterPenInput(this.Handle);
            else if (EventType == (int)TouchMode.Touch)
                TouchInput.RegisterTouchInput(this.Handle);
            else
            {
                TouchInput.RegisterTouchInput(this.Handle);
                PenInput.RegisterPenInput(this.Handle);
            }

            // Example: DwPathHei 200 on a 4000-unit panel with a 1080-pixel-high form gives
            // ceil(200 × 1080 / 4000) = 54 pixels.
            DwPathHei = (int)Math.Ceiling(DwPathHei * (float)this.Height / TpHeight);
            DwPathWid = (int)Math.Ceiling(DwPathWid * (float)this.Width / TpWidth);

            SetCoordinate();
            SetDrawArea();
            ClearDrawing();
            device_manager.ScanDeviceControlList();
            // Direct call fills paintStatus at once instead of waiting a full second for the first
            // tick.
            timerCheck_Tick(null, null);
            TickTimer.Enabled = true;
            TickTimer.Start();
        }

        /// <summary>
        /// Copies the back buffer, then draws the yellow status text over it, centered horizontally
        /// just below the top bar. The text is not in the buffer, so background redraws never erase
        /// it; it is redrawn on every paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            lock (GraphicLock)
            {
                _BGfx?.Render(e.Graphics);
                SizeF statusSize = new SizeF();
                using (Font measureFont = new Font("Arial", 14, FontStyle.Bold))
                    statusSize = e.Graphics.MeasureString(paintStatus, measureFont);
                float x = (this.Width - statusSize.Width) / 2;
                int y = _y1 + 2;

                RectangleF verticalStatusRect = new RectangleF(new PointF(x, y), statusSize);
                using (Font statusFont = new Font("Arial", 14, FontStyle.Bold))
                    e.Graphics.DrawString(paintStatus, statusFont, Brushes.Yellow, verticalStatusRect, this.ValueStringFormat);
            }
        }

        private void FormDrawFillBars_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
                this.ReturnMsg();
        }

        /// <summary>
        /// Runs on a pool thread. A PASS is turned into a close request here, so the form closes
        /// within about a second of passing.
        /// </summary>
        private void timerCheck_Tick(object sender, ElapsedEventArgs e)
        {
            Invalidate();
            if (_testComplete)
                _closeForm = true;

            // A pending close goes past the busy check, so closing is never skipped.
            if (_closeForm == false && _timerBusy == true) { return; }
            _timerBusy = true;
            if (_closeForm)
                ReturnMsg();
            else
                DisplayDrawStatus();
            _timerBusy = false;
        }

        /// <summary>
        /// Stops both timers so no drain or tick runs once closing begins. It is reached from the
        /// UI thread (Escape, menu) and from the tick thread, so Close is marshalled with Invoke
        /// when needed.
        /// </summary>
        private void ReturnMsg()
        {
            TickTimer.Enabled = false;
            RefreshTimer.Enabled = false;
            if (RetMsg == "")
                RetMsg = "FAIL (User Canceled)";
            if (!this.IsDisposed)
            {
                if (this.InvokeRequired)
                {
                    base.Invoke((MethodInvoker)delegate { Close(); });
                    return;
                }
                Close();
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_UPDATEUISTATE)
            {
                return;
            }
            else if (m.Msg == (int)MSG.WM_INPUT)
            {
                var _rawInputInfo = RawInputInfo.FromMessage(ref m);
                // Only reports whose report-ID byte equals the touch ID are handled; all other
                // input falls through to base handling.
                if (_rawInputInfo != null && _rawInputInfo.RawInputReport[(int)RawInputReportIndex.ReportId] == (int)RawInputReportID.Touch)
                {
                    // The device is opened once and reused for later reports.
                    if (_device == null || _device == SolroviaDevice.NullDevice)
                        SolroviaDevice.TryOpenSolroviaDevice(device_manager.DeviceInfoList, _rawInputInfo.DevicePathName, ref _device);
                    // This returns without calling base.WndProc for the message.
                    if (_device == null)
                        return; //not a Solrovia device 
                    _device.ParseHidLinkCollectionNodes();
                    TouchReport[] reports = TouchInput.GetTouchReports(_rawInputInfo, _device);
                    if (reports == null)
                        return;
                    // The first report of a stroke starts the countdown.
                    if (isFirst)
                    {
                        isFirst = false;
                        TimeStart.Restart();
                    }
                    if (reports != null)
                    {
                        // Queued for the refresh timer, which drains it on another thread.
                        lock (GraphicLock) TouchReportToDrawList.AddRange(reports);
                    }
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Called under GraphicLock when a zero-flags point arrives. A complete area moves to the
        /// next stage, or records PASS after the last one. An incomplete area goes to ClearAreas
        /// and counts a failure. Either way the attempt ends: slices are cleared, counters reset,
        /// the background redrawn and the stopwatch zeroed.
        /// </summary>
        private void FillBarAdvancedCondtion()
        {
            // Once the test has passed, a later lift judges nothing, so it cannot count a failure
            // against the PASS before the form closes.
            if (_testComplete) return;
            if (Areas[_stage].AreaComplete())
            {
                if (_stage == Areas.Length - 1)
                {
                    if (_stage + 1 >= Areas.Length && !_testComplete)
                    {
                        Invalidate();
                        // After PASS, _stage returns to 0; DrawBkgnd below then draws nothing
                        // because _testComplete is set.
                        _stage = 0;
                        RetMsg = "PASS";
                        _testComplete = true;
                    }
                }
                else
                {
                    _stage++;
                }
                
                // Each new area starts with a fresh failure count.
                _currentFailTimes = 0;
                maxDrawCnt = 0;
                preDrawCnt = -1;
                Areas[_stage].ClearSliceAreas();
                DrawBkgnd();
                // Restart followed by Stop leaves elapsed time at zero and stopped until WndProc
                // starts the next stroke.
                TimeStart.Restart();
                TimeStart.Stop();
            }
            else
            {
                ClearAreas();
            }
            
        }

        /// <summary>
        /// Unregistration mirrors the registration done in Load. Exceptions are shown in a message
        /// box instead of being thrown.
        /// </summary>
        private void FormDrawFillBars_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (EventType == (int)TouchMode.Pen)
                    PenInput.UnregisterPenInput(this.Handle);
                else if (EventType == (int)TouchMode.Touch)
                    TouchInput.UnregisterTouchInput(this.Handle);
                else
                {
                    TouchInput.UnregisterTouchInput(this.Handle);
                    PenInput.UnregisterPenInput(this.Handle);
                }
                device_manager.DeviceInfoList.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clamps the point into [1, Width − 2] × [1, Height − 2]. Example on a 1920-wide form:
        /// normalized X 1.0 maps to 1920 and becomes 1918, and 0 becomes 1. This keeps border
        /// touches inside the form rather than on its edge.
        /// </summary>
        private void FineTunePoint(ref int x, ref int y)
        {
            if (x < 1)
                x = 1;
            if (x >= this.Width - 1)
                x = this.Width - 2;
            if (y < 1)
                y = 1;
            if (y >= this.Height - 1)
                y = this.Height - 2;
        }

        /// <summary>
        /// Maps each touch in the report from normalized to form pixels, corrected for display
        /// rotation, and passes it to the current area. It then paints newly filled slices in cyan
        /// into the buffer. It runs under GraphicLock from the refresh timer.
        /// </summary>
        private void DrawArea(TouchReport r)
        {

            for (int i = 0; i < r.NumTouches; i++)
            {
                int xcoord, ycoord;
                if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle90)
                {
                    // Example at Angle90 on 1920×1080: normalized (0.25, 0.5) gives x = 1920 −
                    // ceil(0.5 × 1920) = 960 and y = ceil(0.25 × 1080) = 270.
                    xcoord = this.Width - (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Width);
                    ycoord = (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle180)
                {
                    xcoord = this.Width - (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Width);
                    ycoord = this.Height - (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle270)
                {
                    xcoord = (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Width);
                    ycoord = this.Height - (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Height);
                }
                else
                {
                    xcoord = (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Width);
                    ycoord = (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Height);
                }
                // handle edge touch point
                FineTunePoint(ref xcoord, ref ycoord);

                // The result is only tested for null; the slices' Filled flags decide what gets
                // painted.
                PointF[] currAreaPoints = Areas[_stage].GetNeedDrawArea(new Point(xcoord, ycoord));
                var graphics = _BGfx?.Graphics;
                if (currAreaPoints != null)
                {
                    for(int k=0; k<Areas[_stage].Slices.Length; k++)
                    {
                        if (Areas[_stage].Slices[k].Filled)
                        {
                            // Trace from preDrawCnt -1 with slices 0 and 1 filled: k=0 sets
                            // maxDrawCnt to 0, the gap 0 − (−1) = 1, so slice 0 is painted and
                            // preDrawCnt becomes 0; k=1 is painted the same way. If slice 3 is
                            // filled while slice 2 is not, the gap 3 − 1 = 2 and slice 3 is not
                            // painted.
                            if (k >= maxDrawCnt)
                            {
                                maxDrawCnt = k;
                                if (maxDrawCnt - preDrawCnt <= 1)
                                {
                                    preDrawCnt = k;
                                    try
                                    {
                                        // Painting exceptions are swallowed so one failed draw
                                        // does not stop the drain loop.
                                        graphics.FillPolygon(Brushes.Cyan, Areas[_stage].Slices[k].AreaByPoints);
                                    }catch(Exception) { }
                                }
                            }
                        }
                    }
                }
            }
        }

                        
        #region Reflesh Timer 
        /// <summary>
        /// Every 30 ms, drains the queue under GraphicLock. For each report it looks up points by
        /// id, from 1 to MaxPoints. Points with nonzero flags are drawn; a zero-flags point
        /// triggers judgment of the current area. It finishes by invalidating the form and emptying
        /// the queue.
        /// </summary>
        private void RefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (GraphicLock)
            {
                foreach (var report in TouchReportToDrawList)
                {
                    if (report == null) continue;
                    for (var p = 0; p < report.MaxPoints; ++p)
                    {
                        var point = report.FindPointById(p + 1);
                        if (point.HasValue)
                        {
                            // A zero-flags point re-arms isFirst so the next report restarts the
                            // stopwatch.
                            if (point.Value.flags == 0)
                            {
                                isFirst = true;
                            }

                            if (point.Value.flags == 0)
                            {
                                // Same rotation mapping as DrawArea but without clamping; the
                                // result is used only for the corner-zone tests.
                                int xcoord, ycoord;
                                if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle90)
                                {
                                    xcoord = this.Width - (int)Math.Ceiling((float)point.Value.Normalized.Y * this.Width);
                                    ycoord = (int)Math.Ceiling((float)point.Value.Normalized.X * this.Height);
                                }
                                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle180)
                                {
                                    xcoord = this.Width - (int)Math.Ceiling((float)point.Value.Normalized.X * this.Width);
                                    ycoord = this.Height - (int)Math.Ceiling((float)point.Value.Normalized.Y * this.Height);
                                }
                                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle270)
                                {
                                    xcoord = (int)Math.Ceiling((float)point.Value.Normalized.Y * this.Width);
                                    ycoord = this.Height - (int)Math.Ceiling((float)point.Value.Normalized.X * this.Height);
                                }
                                else
                                {
                                    xcoord = (int)Math.Ceiling((float)point.Value.Normalized.X * this.Width);
                                    ycoord = (int)Math.Ceiling((float)point.Value.Normalized.Y * this.Height);
                                }
                                // Corner zones apply only when the area type is "BackSlash" or
                                // "Slash"; for bars, both flags stay false.
                                string areaType = Areas[_stage].GetCurrentAreaType();
                                bool isInNoCheckzone0=false, isInNoCheckzone1=false;
                                if (areaType.Equals("BackSlash"))
                                {
                                    isInNoCheckzone0 = PositionAlgorithmHelper.PositionPnpoly(BackSlashNoJudgementArea0, new Point(xcoord, ycoord), BackSlashNoJudgementArea0.Length);
                                    isInNoCheckzone1 = PositionAlgorithmHelper.PositionPnpoly(BackSlashNoJudgementArea1, new Point(xcoord, ycoord), BackSlashNoJudgementArea1.Length);
                                }
                                else if (areaType.Equals("Slash"))
                                {
                                    isInNoCheckzone0 = PositionAlgorithmHelper.PositionPnpoly(SlashNoJudgementArea0, new Point(xcoord, ycoord), SlashNoJudgementArea0.Length);
                                    isInNoCheckzone1 = PositionAlgorithmHelper.PositionPnpoly(SlashNoJudgementArea1, new Point(xcoord, ycoord), SlashNoJudgementArea1.Length);
                                }
                                // Inside a corner zone the report is drawn first, so slices at the
                                // band's end count before judging; elsewhere the area is judged as
                                // it stands.
                                if (isInNoCheckzone0 || isInNoCheckzone1)
                                {
                                    DrawArea(report);
                                    FillBarAdvancedCondtion();
                                }
                                else
                                {
                                    FillBarAdvancedCondtion();
                                }
                            }
                            else
                            {
                                // DrawArea handles every touch in the report, not only this point.
                                DrawArea(report);
                            }
                        }
                    }
                }
                Invalidate();
                // Clearing inside the lock means no report added by WndProc can slip in between
                // draining and clearing.
                TouchReportToDrawList.Clear();
            }
        }
        #endregion
        #region clear Areas
        /// <summary>
        /// Ends a failed attempt: clears the slices, counts a failure, resets the painting
        /// counters, redraws the background and zeroes the stopwatch. On reaching FailLimit it
        /// records the failure and requests a close, which the next tick performs. It is reached
        /// from an incomplete lift and from a timeout.
        /// </summary>
        private void ClearAreas()
        {
            //other reason lead to area unclomplete will count as a fail
            Areas[_stage].ClearSliceAreas();
            _currentFailTimes++;
            maxDrawCnt = 0;
            preDrawCnt = -1;
            DrawBkgnd();
            TimeStart.Restart();
            TimeStart.Stop();
            
            if (_currentFailTimes >= FailLimit)
            {
                RetMsg = "FAIL (FAIL Counts exceed.)";
                _closeForm = true;
            }
        }
        #endregion
        /// <summary>
        /// Example: TimeLimit 10 with 10 500 ms elapsed gives 10 500 / 1000 = 10 (integer
        /// division), so 0 seconds are left and the area fails. ClearAreas zeroes the stopwatch, so
        /// the next tick shows the full time again. A TimeLimit of zero or less makes every tick a
        /// failure.
        /// </summary>
        private void DisplayDrawStatus()
        {
            long timeLeft = TimeLimit - (this.TimeStart.ElapsedMilliseconds / 1000);
            if (timeLeft < 0) timeLeft = 0;
            string areaStage = "";
            if (timeLeft <= 0 && !_testComplete)
            {
                // Taken here because ClearAreas draws into the buffer from the tick thread.
                lock (GraphicLock) ClearAreas();
            }
            paintStatus = areaStage + "Touch Drawing Test:  Time Left : " + timeLeft + " sec" + Environment.NewLine +
                    "Fail Count : " + _currentFailTimes;
        }

        /// <summary>
        /// Resets the status text and the result, repaints, draws the first stage's background and
        /// zeroes the stopwatch.
        /// </summary>
        private void ClearDrawing()
        {
            paintStatus = "";
            RetMsg = "";
            Refresh();
            DrawBkgnd();
            TimeStart.Restart();
            TimeStart.Stop();
        }


        /// <summary>
        /// Clears the buffer to black and fills the whole area polygon with the given color. It
        /// then draws a 30-pixel blue line from the centroid of the first slice to that of the
        /// last; the round start cap and arrow end cap show the fill direction. GraphicLock may
        /// already be held by the caller, which C# lock allows on the same thread.
        /// </summary>
        private void DrawPathAndBkgnd(BaseAreaWithSlices areaSlice, Color color)
        {
            lock (GraphicLock)
            {
                Graphics g = _BGfx?.Graphics;
                using (SolidBrush myBrush = new SolidBrush(Color.FromArgb(0, 0, 0)))
                {
                    g.FillRectangle(myBrush, 0, 0, this.Width, this.Height);
                }

                g.FillRectangle(Brushes.Black, new Rectangle(0, 0, this.Width, this.Height));
                using (SolidBrush areaBrush = new SolidBrush(color))
                    g.FillPolygon(areaBrush, areaSlice.AreaByPoints);

                Pen myPen = new Pen(Color.FromArgb(255, 0, 0, 255), 30);
                myPen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                myPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                PointF pointA = PositionAlgorithmHelper.GetCentroid(areaSlice.Slices[0].AreaByPoints, 4);
                PointF pointB = PositionAlgorithmHelper.GetCentroid(areaSlice.Slices[areaSlice.Slices.Length - 1].AreaByPoints, 4);
                g.DrawLine(myPen, pointA, pointB);
                myPen.Dispose();
            }
        }


        void DrawBkgnd()
        {
            // Once the test is complete, nothing is drawn.
            if (_stage < Areas.Length && !_testComplete)
            {
                DrawPathAndBkgnd(Areas[_stage], Color.Gray);
            }
        }

        #region fillbar test coordinate variables
        /// <summary>
        /// Example with Width 1920 and DwPathWid 48: _x0..._x3 become 0, 48, 1872 and 1920.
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
        /// Areas 0–3 are the top, right, bottom and left bars, as in SetRectangleArea; areas 4 and
        /// 5 are the BackSlash and Slash diagonal bands.
        /// </summary>
        private void SetRectangleAndCrossArea()
        {
            int widthEx = _x3;
            int heigtEx = _y3;

            float x = _x0; 
            float y = _y0;
            float w = _x3 - _x0;
            float h = _y1 - _y0;
            RectangleF area = new RectangleF(x, y, w, h);
            Areas[0] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            x = _x2;
            y = _y0;
            w = _x3 - _x2;
            h = _y3 - _y0;
            area = new RectangleF(x, y, w, h);
            // Integer arithmetic: SliceSizeOfBar 40 on 1920×1080 gives 40 × 1080 / 1920 = 22 (22.5
            // truncated).
            Areas[1] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * heigtEx / widthEx);

            x = _x0;
            y = _y2;
            w = _x3 - _x0;
            h = _y3 - _y2;
            area = new RectangleF(x, y, w, h);
            Areas[2] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            x = _x0; 
            y = _y0;
            w = _x1 - _x0;
            h = _y3 - _y0;
            area = new RectangleF(x, y, w, h);
            Areas[3] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * heigtEx / widthEx);

            // Band from the top-left to the bottom-right corner: it leaves the top edge at _x1 and
            // the left edge at _y1, and reaches the right edge at _y2 and the bottom edge at _x2.
            PointF p1 = new PointF(_x1, _y0);
            PointF p2 = new PointF(_x3, _y2);
            PointF p3 = new PointF(_x2, _y3);
            PointF p4 = new PointF(_x0, _y1);

            PointF[] points = new PointF[] { p1, p2, p3, p4 };
            // Diagonal slice size is the hypotenuse of the horizontal and vertical sizes: 40 and
            // 22 give sqrt(1600 + 484) ≈ 45.65, truncated to 45.
            int sliceSize = (int)Math.Sqrt(Math.Pow(SliceSizeOfBar, 2) + Math.Pow(SliceSizeOfBar * heigtEx / widthEx, 2));
            Areas[4] = new SlashWithSlices(points, SlashWithSlices.SlashType.BackSlash, sliceSize);


            // Mirror band from the top-right to the bottom-left corner.
            p1 = new PointF(_x2, _y0);
            p2 = new PointF(_x0, _y2);
            p3 = new PointF(_x1, _y3);
            p4 = new PointF(_x3, _y1);

            PointF[] slashpoints = new PointF[] { p1, p2, p3, p4 };
            Areas[5] = new SlashWithSlices(slashpoints, SlashWithSlices.SlashType.Slash, sliceSize);
        }

        /// <summary>
        /// Builds the same two diagonal bands as SquareCrossDir, placed at indices 0 and 1.
        /// </summary>
        private void SetCrossArea()
        {
            int widthEx = _x3;
            int heigtEx = _y3;

            PointF p1 = new PointF(_x1, _y0);
            PointF p2 = new PointF(_x3, _y2);
            PointF p3 = new PointF(_x2, _y3);
            PointF p4 = new PointF(_x0, _y1);

            PointF[] points = new PointF[] { p1, p2, p3, p4 };
            int sliceSize = (int)Math.Sqrt(Math.Pow(SliceSizeOfBar, 2) + Math.Pow(SliceSizeOfBar * heigtEx / widthEx, 2));
            Areas[0] = new SlashWithSlices(points, SlashWithSlices.SlashType.BackSlash, sliceSize);


            p1 = new PointF(_x2, _y0);
            p2 = new PointF(_x0, _y2);
            p3 = new PointF(_x1, _y3);
            p4 = new PointF(_x3, _y1);

            PointF[] slashpoints = new PointF[] { p1, p2, p3, p4 };
            Areas[1] = new SlashWithSlices(slashpoints, SlashWithSlices.SlashType.Slash, sliceSize);
        }

        /// <summary>
        /// Top-left and bottom-right squares, one bar thickness on each side, at the ends of the
        /// BackSlash band.
        /// </summary>
        private void SetBackSlashNoJudgmentArea()
        {
            PointF p1 = new PointF(_x0, _y0);
            PointF p2 = new PointF(_x1, _y0);
            PointF p3 = new PointF(_x1, _y1);
            PointF p4 = new PointF(_x0, _y1);
            BackSlashNoJudgementArea0 = new PointF[] { p1, p2, p3, p4 };

            p1 = new PointF(_x2, _y2);
            p2 = new PointF(_x3, _y2);
            p3 = new PointF(_x3, _y3);
            p4 = new PointF(_x2, _y3);
            BackSlashNoJudgementArea1 = new PointF[] { p1, p2, p3, p4 };
        }
        /// <summary>
        /// Top-right and bottom-left squares at the ends of the Slash band.
        /// </summary>
        private void SetSlashNoJudgmentArea()
        {
            PointF p1 = new PointF(_x2, _y0);
            PointF p2 = new PointF(_x3, _y0);
            PointF p3 = new PointF(_x3, _y1);
            PointF p4 = new PointF(_x2, _y1);
            SlashNoJudgementArea0 = new PointF[] { p1, p2, p3, p4 };

            p1 = new PointF(_x0, _y2);
            p2 = new PointF(_x1, _y2);
            p3 = new PointF(_x1, _y3);
            p4 = new PointF(_x0, _y3);
            SlashNoJudgementArea1 = new PointF[] { p1, p2, p3, p4 };
        }
        #endregion
        /// <summary>
        /// Builds four border bars clockwise from the top: full-width top, full-height right,
        /// full-width bottom and full-height left; neighbouring bars overlap at the corners.
        /// </summary>
        private void SetRectangleArea()
        {
            int widthEx = _x3;
            int heigtEx = _y3;

            float x = _x0;
            float y = _y0;
            float w = _x3 - _x0;
            float h = _y1 - _y0;
            RectangleF area = new RectangleF(x, y, w, h);
            Areas[0] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            x = _x2;
            y = _y0;
            w = _x3 - _x2;
            h = _y3 - _y0;
            area = new RectangleF(x, y, w, h);
            Areas[1] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * heigtEx / widthEx);

            x = _x0;
            y = _y2;
            w = _x3 - _x0;
            h = _y3 - _y2;
            area = new RectangleF(x, y, w, h);
            Areas[2] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            x = _x0;
            y = _y0;
            w = _x1 - _x0;
            h = _y3 - _y0;
            area = new RectangleF(x, y, w, h);
            Areas[3] = new RectangleWithSlices(area, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * heigtEx / widthEx);
        }
        /// <summary>
        /// The cross patterns also build the corner zones because RefreshTimer_Elapsed reads them
        /// for diagonal areas.
        /// </summary>
        private void SetDrawArea()
        {
            switch (this.PatternType)
            {
                case (int)PatternMode.RectDir:
                    SetRectangleArea();
                    break;
                case (int)PatternMode.CrossDir:
                    SetCrossArea();
                    SetBackSlashNoJudgmentArea();
                    SetSlashNoJudgmentArea();
                    break;
                case (int)PatternMode.SquareCrossDir:
                    SetRectangleAndCrossArea();
                    SetBackSlashNoJudgmentArea();
                    SetSlashNoJudgmentArea();
                    break;
            }

        }
    }

}
