/*
 * Runs a full-screen touch drawing test in which the user must fill four bars laid along the
 * screen edges, in the order top, right, bottom, left. WndProc turns WM_INPUT messages into touch
 * reports and queues them under GraphicLock. The 30 ms RefreshTimer drains that queue, paints
 * touched slices into an off-screen buffer and advances _stage when a bar is complete. The 1 s
 * TickTimer updates the countdown text, and each time TimeLimit runs out it clears the bar and
 * counts a failure; it closes the form on a pass or once FailLimit is reached. The public sizing
 * and limit fields must be set before Load, and RetMsg holds the outcome afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Timers;
using Drawing.Device;
using Drawing.SelsaTia;
using Drawing.WindowsUsb;
using Drawing.Win32Api;

namespace Drawing
{
    public class FormDrawPencil : Form
    {
        public int EventType = 2;
        /// <summary>
        /// Path width converted from touch-panel units to pixels in Load.
        /// </summary>
        public int DwPathWid;
        public int DwPathHei;
        /// <summary>
        /// Touch-panel size, in the same units as PathWid and FrameWid; Load divides by these
        /// values.
        /// </summary>
        public int TpWidth;
        public int TpHeight;
        /// <summary>
        /// Number of timeouts allowed before the test fails.
        /// </summary>
        public int FailLimit = 10000;
        /// <summary>
        /// Seconds allowed for a bar, counted by TimeStart.
        /// </summary>
        public int TimeLimit;
        /// <summary>
        /// Slice size for the horizontal bars; the vertical bars get a value scaled by the screen's
        /// aspect.
        /// </summary>
        public int SliceSizeOfBar;
        public int PatternType;
        public bool EraseIfOutOfBar;
        /// <summary>
        /// Stays empty until an outcome is set; ReturnMsg treats empty as a user cancel.
        /// </summary>
        public string RetMsg = "";
        public int DwFrameWid, DwFrameHei;
        /// <summary>
        /// FrameWid and PathWid are read in touch-panel units by Load.
        /// </summary>
        public int DwFingersIntW, DwFingersIntH, FrameWid, PathWid, FingersInt;

        /// <summary>
        /// After each reset it is restarted and then stopped, so it reads zero until WndProc
        /// restarts it on the next stroke.
        /// </summary>
        private Stopwatch TimeStart = new Stopwatch();
        private DeviceManager device_manager = new DeviceManager();
        /// <summary>
        /// Filled on the UI thread by WndProc and drained on a timer thread by
        /// RefreshTimer_Elapsed; every access holds GraphicLock.
        /// </summary>
        private List<TouchReport> TouchReportToDrawList = new List<TouchReport>(100);

        private BufferedGraphicsContext _BGfxContext;
        private BufferedGraphics _BGfx;
        /// <summary>
        /// Serialises the UI thread (WndProc, OnPaint) with the timer callbacks over the report
        /// queue and the buffer.
        /// </summary>
        private readonly object GraphicLock = new object();

        /// <summary>
        /// x0/y0 are the outer edges after the frame margin, x1/y1 the inner edges of the left and
        /// top bars, x2/y2 the inner edges of the right and bottom bars, and x3/y3 the outer right
        /// and bottom edges.
        /// </summary>
        private int _x0, _x1, _x2, _x3,
                              _y0, _y1, _y2, _y3;
        /// <summary>
        /// Set again when a point with flags 0 is seen, so the next incoming report restarts the
        /// stopwatch.
        /// </summary>
        private bool isFirst = true;
        private BaseAreaWithSlices[] Areas;
        /// <summary>
        /// _timerBusy keeps a System.Timers tick from running DisplayDrawStatus while an earlier
        /// tick is still running.
        /// </summary>
        private bool _closeForm, _timerBusy;
        /// <summary>
        /// Index into Areas of the bar currently being filled.
        /// </summary>
        private int _stage;
        private bool _testComplete;
        private SolroviaDevice _device;
        private StringFormat ValueStringFormat = new StringFormat()
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        private System.Timers.Timer RefreshTimer;
        private System.Timers.Timer TickTimer;
        private int _currentFailTimes = 0;
        private PointF[] BackSlashNoJudgementArea0;
        private PointF[] BackSlashNoJudgementArea1;
        private PointF[] SlashNoJudgementArea0;
        private PointF[] SlashNoJudgementArea1;
        private string paintStatus;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Both timers are created disabled and are only started in Load, after the buffer and
        /// Areas exist.
        /// </summary>
        public FormDrawPencil()
        {
            this.InitializeComponent();
            this._stage = 0;
            this._closeForm = false;
            this._testComplete = false;

            this.Location = new System.Drawing.Point(0, 0);
            WindowState = FormWindowState.Maximized;
            FormBorderStyle = FormBorderStyle.None;
            this.ContextMenu = new ContextMenu();
            // Exit goes through ReturnMsg, so an empty RetMsg becomes a user cancel.
            this.ContextMenu.MenuItems.Add("Exit", (s, e) => { this.ReturnMsg(); });

            RefreshTimer = new System.Timers.Timer(30);
            RefreshTimer.Elapsed += RefreshTimer_Elapsed;
            RefreshTimer.AutoReset = true;
            RefreshTimer.Enabled = false;


            TickTimer = new System.Timers.Timer(1000);
            TickTimer.Elapsed += timerCheck_Tick;
            TickTimer.AutoReset = true;
            TickTimer.Enabled = false;

            this.TopMost = true;
        }

        #region Form Functions
        /// <summary>
        /// The order here matters. The pixel widths must exist before SetCoordinate, the
        /// coordinates before SetDrawArea, and Areas before ClearDrawing, because DrawBkgnd indexes
        /// Areas[_stage]. For example, PathWid 50, TpHeight 1000 and Height 1080 give DwPathHei =
        /// ceil(54.0) = 54.
        /// </summary>
        private void FormDrawFillBars_Load(object sender, EventArgs e)
        {
            this.DoubleBuffered = true;
            RefreshTimer.Start();

            _BGfxContext = BufferedGraphicsManager.Current;
            using (Graphics grfx = CreateGraphics())
                _BGfx = _BGfxContext.Allocate(grfx, new Rectangle(0, 0, Width, Height));
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();

            Areas = new BaseAreaWithSlices[4];

            // FormClosed unregisters this same handle.
            TouchInput.RegisterTouchInput(this.Handle);
            DwPathHei = (int)Math.Ceiling(PathWid * (float)Height / TpHeight);
            DwPathWid = (int)Math.Ceiling(PathWid * (float)Width / TpWidth);
            DwFrameHei = (int)Math.Ceiling(FrameWid * (float)Height / TpHeight);
            DwFrameWid = (int)Math.Ceiling(FrameWid * (float)Width / TpWidth);
            SetCoordinate();
            SetDrawArea();
            ClearDrawing();
            device_manager.ScanDeviceControlList();
            // One immediate tick builds the status text so it does not wait a full second for the
            // first timer tick.
            timerCheck_Tick(null, null);
            TickTimer.Enabled = true;
            TickTimer.Start();
        }

        /// <summary>
        /// Copies the buffer to the screen and then centres the status text horizontally, just
        /// below the inner edge of the top bar (_y1 + 2).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            lock (GraphicLock)
            {
                _BGfx?.Render(e.Graphics);
                SizeF sizeF = new SizeF();
                using (Font measureFont = new Font("Arial", 14, FontStyle.Bold))
                    sizeF = e.Graphics.MeasureString(this.paintStatus, measureFont);
                float x = (this.Width - sizeF.Width) / 2f;
                int y = _y1 + 2;
                RectangleF drawRect = new RectangleF(new PointF(x, y), sizeF);
                using (Font statusFont = new Font("Arial", 14, FontStyle.Bold))
                    e.Graphics.DrawString(this.paintStatus, statusFont, Brushes.Yellow, drawRect, ValueStringFormat);
            }

        }

        private void FormDrawFillBars_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape.
            if (e.KeyChar == 27)
            {
                ReturnMsg();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Once _closeForm is set, the busy guard is bypassed so
        /// ReturnMsg runs even if another tick is in progress.
        /// </summary>
        private void timerCheck_Tick(object sender, ElapsedEventArgs e)
        {
            Invalidate();
            if (_testComplete)
            {
                _closeForm = true;
            }

            if (!_closeForm && _timerBusy)
                return;
            else
                _timerBusy = true;
            if (_closeForm)
            {
                ReturnMsg();
            }
            else
            {
                DisplayDrawStatus();
            }
            _timerBusy = false;
        }

        /// <summary>
        /// Disables both timers before closing so no further ticks start. When called from a timer
        /// thread, Close is marshalled to the UI thread through Invoke.
        /// </summary>
        private void ReturnMsg()
        {
            this.TickTimer.Enabled = false;
            this.RefreshTimer.Enabled = false;
            if (RetMsg == "")
                RetMsg = "FAIL (User Canceled)";

            if (!this.IsDisposed)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(delegate { this.Close(); }));
                }
                else
                    this.Close();
            }
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_INPUT = 0x00FF;
            // Returning without calling base swallows this message completely.
            if (m.Msg == 0x0128)//WM_UPDATEUISTATE
                return;
            else if (m.Msg == WM_INPUT)
            {

                RawInputInfo rawInputInfo = RawInputInfo.FromMessage(ref m);

                if (rawInputInfo != null && rawInputInfo.RawInputReport[0] == 0x01)
                {
                    // The device is opened lazily from the first input message and then reused;
                    // NullDevice counts as not open, so opening is tried again.
                    if (_device == null || _device == SolroviaDevice.NullDevice)
                        SolroviaDevice.TryOpenSolroviaDevice(device_manager.DeviceInfoList, rawInputInfo.DevicePathName, ref _device);

                    if (_device == null)  // still null
                        return;

                    _device.ParseHidLinkCollectionNodes();

                    TouchReport[] reports = TouchInput.GetTouchReports(rawInputInfo, _device);
                    if (reports == null) return;

                    // The first report after a lift restarts the stopwatch, so TimeLimit is
                    // measured from the start of the latest stroke.
                    if (isFirst)
                    {
                        this.isFirst = false;
                        this.TimeStart.Restart();
                    }

                    if (reports != null)
                    {
                        lock (GraphicLock)
                        {
                            TouchReportToDrawList.AddRange(reports);
                        }
                    }
                }
            }
            // All messages, including WM_INPUT after queueing, still reach the default handler.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Moves on to the next bar once the current bar is complete.
        /// </summary>
        private void FillBarAdvancedCondtion(bool isJudgmentArea = false)
        {
            // When the last bar completes, RetMsg becomes PASS and _testComplete is set, and the
            // next tick then closes the form. Any other completed bar moves _stage on by one.
            if (Areas[_stage].AreaComplete())
            {
                if (_stage == Areas.Length - 1)
                {
                    if (_stage + 1 >= Areas.Length && !_testComplete)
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
                _currentFailTimes = 0;
                // The new stage's slices are cleared; once the test is complete, DrawBkgnd draws
                // nothing, so the last screen stays.
                Areas[_stage].ClearSliceAreas();
                this.DrawBkgnd();
                // Restart followed by Stop leaves the stopwatch at zero until the next stroke
                // begins.
                this.TimeStart.Restart();
                this.TimeStart.Stop();
            }
        }

        /// <summary>
        /// Errors during cleanup are shown in a message box rather than propagated.
        /// </summary>
        private void FormDrawFillBars_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                TouchInput.UnregisterTouchInput(this.Handle);
                this.device_manager.DeviceInfoList.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clamps a point to [1, Width-2] × [1, Height-2]; with Width 1920, x = 1920 becomes 1918
        /// and x = 0 becomes 1.
        /// </summary>
        private void FineTunePoint(ref int x, ref int y)
        {
            if (x < 1) x = 1;
            if (x >= this.Width - 1) x = this.Width - 2;
            if (y < 1) y = 1;
            if (y >= this.Height - 1) y = this.Height - 2;
        }

        /// <summary>
        /// Scales each normalised point to pixels by rounding up, so 0.5 on a 1920-wide form gives
        /// 960. A point that hits a slice of the current bar causes every slice marked Filled to be
        /// repainted cyan. This runs inside RefreshTimer's lock; the nested lock works because
        /// Monitor is re-entrant.
        /// </summary>
        private void DrawArea(TouchReport r)
        {
            for (int i = 0; i < r.NumTouches; i++)
            {
                int x = (int)Math.Ceiling((float)r.Points[i].Normalized.X * this.Width);
                int y = (int)Math.Ceiling((float)r.Points[i].Normalized.Y * this.Height);
                FineTunePoint(ref x, ref y);

                bool isFillArea = Areas[_stage].GetNeedDrawArea(new Point(x, y)) != null;
                if (isFillArea)
                {
                    foreach (var drawArea in Areas[_stage].Slices)
                    {
                        if (drawArea.Filled == true)
                        {
                            try
                            {
                                lock (GraphicLock) { _BGfx?.Graphics.FillPolygon(Brushes.Cyan, drawArea.AreaByPoints); }
                            }
                            catch
                            {
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up IDs 1..MaxPoints in each queued report. A point with flags 0 is treated as a
        /// lift, which also runs the completion check. DrawArea draws every point of the report, so
        /// a report is redrawn once per ID found. The queue is cleared inside the same lock, so no
        /// report can arrive between drawing and clearing.
        /// </summary>
        private void RefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (GraphicLock)
            {
                foreach (TouchReport report in TouchReportToDrawList)
                {
                    if (report != null)
                    {
                        for (int i = 0; i < report.MaxPoints; i++)
                        {
                            TouchPoint? touchPointByID = report.FindPointById(i + 1);
                            if (touchPointByID != null)
                            {
                                if (touchPointByID.Value.flags == 0)
                                {
                                    // Frame up
                                    isFirst = true;
                                }

                                if (touchPointByID.Value.flags == 0)
                                {
                                    DrawArea(report);
                                    FillBarAdvancedCondtion(true);
                                }
                                else
                                {
                                    DrawArea(report);
                                }
                            }
                        }
                    }
                }

                Invalidate();
                TouchReportToDrawList.Clear();
            }
        }

        /// <summary>
        /// Timeout handling: wipes the bar's progress, counts a failure and rewinds the stopwatch.
        /// At FailLimit it sets _closeForm, and the next tick then calls ReturnMsg.
        /// </summary>
        private void ClearAreas()
        {
            Areas[_stage].ClearSliceAreas();
            _currentFailTimes++;
            this.DrawBkgnd();

            this.TimeStart.Restart();
            this.TimeStart.Stop();
            if (this._currentFailTimes >= FailLimit)
            {
                RetMsg = "FAIL (FAIL Counts exceed.)";
                _closeForm = true;
            }
        }

        private void DisplayDrawStatus()
        {
            // Integer seconds: with TimeLimit 10 and 3500 ms elapsed, 3500/1000 = 3, leaving 7.
            long lastTime = TimeLimit - (this.TimeStart.ElapsedMilliseconds / 1000);
            if (lastTime < 0) lastTime = 0;
            var strBuilder = "";
            // ClearAreas runs before the text is built, so the shown fail count already includes
            // this timeout.
            if (lastTime <= 0 && !_testComplete)
            {
                ClearAreas();
            }

            paintStatus = strBuilder +
                "Touch Drawing Test:  " + "Time Left : " + lastTime.ToString() + " sec" + Environment.NewLine +
                "Fail Count : " + this._currentFailTimes.ToString();
        }

        /// <summary>
        /// Resets the text and the result, then Refresh repaints synchronously before the first bar
        /// background is drawn.
        /// </summary>
        private void ClearDrawing()
        {
            this.paintStatus = "";
            RetMsg = "";
            this.Refresh();
            DrawBkgnd();
            this.TimeStart.Restart();
            this.TimeStart.Stop();
        }

        /// <summary>
        /// Clears the whole buffer to black, fills the bar in the given colour, then marks its
        /// first and last slices in BurlyWood as the two ends.
        /// </summary>
        private void DrawPathAndBkgnd(BaseAreaWithSlices areaSlice, Color color)
        {
            lock (GraphicLock)
            {
                Graphics g = _BGfx?.Graphics;
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(0, 0, 0)))
                    g.FillRectangle(brush, 0, 0, Width, Height);
                g.FillRectangle(Brushes.Black, 0, 0, Width, Height);
                using (SolidBrush areaBrush = new SolidBrush(color))
                    g.FillPolygon(areaBrush, areaSlice.AreaByPoints);
                g.FillPolygon(Brushes.BurlyWood, areaSlice.Slices[0].AreaByPoints);
                g.FillPolygon(Brushes.BurlyWood, areaSlice.Slices[areaSlice.Slices.Length - 1].AreaByPoints);
            }
        }//DrawPathAndBkgnd

        private void DrawBkgnd()
        {
            if (_stage < Areas.Length && !_testComplete)
            {
                DrawPathAndBkgnd(Areas[_stage], Color.Gray);
            }
        }

        /// <summary>
        /// Example: Width 1920, DwFrameWid 10 and DwPathWid 54 give x0 = 10, x1 = 64, x2 = 1856 and
        /// x3 = 1910.
        /// </summary>
        private void SetCoordinate()
        {
            _x0 = DwFrameWid;
            _x1 = _x0 + DwPathWid;
            _x2 = Width - DwPathWid - DwFrameWid;
            _x3 = Width - DwFrameWid;
            _y0 = DwFrameHei;
            _y1 = _y0 + DwPathHei;
            _y2 = Height - DwPathHei - DwFrameHei;
            _y3 = Height - DwFrameHei;
        }

        /// <summary>
        /// The bars overlap at the corners because each spans the full outer extent. Here, width
        /// and height are the outer frame edges _x3 and _y3, not the form size.
        /// </summary>
        private void SetRectangleArea()
        {
            var width = this._x3;
            var height = this._y3;

            #region 上AreaPart01
            float xx0 = _x0, yy0 = _y0;
            float wWidth = _x3 - _x0, wHeight = _y1 - _y0;
            RectangleF rc0 = new RectangleF(xx0, yy0, wWidth, wHeight);

            Areas[0] = new RectangleWithSlices(rc0, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);
            #endregion 上AreaPart01

            #region 右AreaPart02
            xx0 = _x2; yy0 = _y0;
            wWidth = _x3 - _x2; wHeight = _y3 - _y0;
            rc0 = new RectangleF(xx0, yy0, wWidth, wHeight);
            // Multiplying before the integer division keeps precision: SliceSizeOfBar 40 with
            // 1070/1910 gives 42800/1910 = 22.
            Areas[1] = new RectangleWithSlices(rc0, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);
            #endregion 右

            #region 下Area3part03
            xx0 = _x0; yy0 = _y2;
            wWidth = _x3 - _x0; wHeight = _y3 - _y2;
            rc0 = new RectangleF(xx0, yy0, wWidth, wHeight);
            Areas[2] = new RectangleWithSlices(rc0, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);
            #endregion 下

            #region 左Area410
            xx0 = _x0;
            yy0 = _y0;
            wWidth = _x1 - _x0;
            wHeight = _y3 - _y0;
            rc0 = new RectangleF(xx0, yy0, wWidth, wHeight);
            Areas[3] = new RectangleWithSlices(rc0, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);
            #endregion 左
        }

        private void SetDrawArea()
        {
            SetRectangleArea();//SetArea
        }
        #endregion

        /// <summary>
        /// The buffer is disposed under GraphicLock so an in-flight paint or timer callback
        /// finishes first; nulling it makes later ?. calls skip.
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
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The ClientSize set here is overridden by the maximised state set in the constructor;
        /// this method wires Load, KeyPress and FormClosed.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDrawFillDir
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(782, 496);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDrawFillDir";
            this.Text = "FormDrawFillBars";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDrawFillBars_FormClosed);
            this.Load += new System.EventHandler(this.FormDrawFillBars_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormDrawFillBars_KeyPress);
            this.ResumeLayout(false);

        }
    }
}
