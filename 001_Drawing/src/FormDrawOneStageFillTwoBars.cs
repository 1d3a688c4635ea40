/*
 * A full-screen touch drawing test. Each stage shows two gray bars or diagonal bands, and touches
 * fill their slices in cyan. When every finger lifts, the stage passes only if both areas are
 * complete; otherwise the stage's progress is wiped. WndProc queues raw touch reports under
 * GraphicLock, RefreshTimer_Elapsed drains and draws them into the _BGfx back buffer, and OnPaint
 * copies that buffer to the screen. timerCheck runs the countdown and closing. PatternType, the Tp
 * sizes, the Dw inputs and TimeLimit must be set before Load runs, and the outcome is left in
 * RetMsg.
 */
using Drawing;
using Drawing.SelsaTia;
using Drawing.Device;
using Drawing.WindowsUsb;
using Drawing.Win32Api;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Drawing
{
    public partial class FormDrawOneStageFillTwoBars : Form
    {
        #region variables

        private const int MAX_FINGERS = 10;
        /// <summary>
        /// The extra-finger check in RefreshTimer_Elapsed starts its index here, so point ids 3 and
        /// up count as extra fingers.
        /// </summary>
        private const int TARGET_TEST_FINGERS = 2;
        /// <summary>
        /// Screen-pixel sizes that Load derives from FrameWid, PathWid and FingersInt, scaled by
        /// form size over TpWidth or TpHeight.
        /// </summary>
        public int DwPathWid;
        public int DwPathHei;
        public int DwFrameWid;
        public int DwFrameHei;
        public int DwFingersIntW;
        public int DwFingersIntH;
        /// <summary>
        /// Divisors for every scaling step in Load, so they must be nonzero before the form loads.
        /// </summary>
        public int TpWidth;
        public int TpHeight;
        /// <summary>
        /// Seconds allowed for each stage; DisplayDrawStatus compares it with whole elapsed
        /// seconds.
        /// </summary>
        public int TimeLimit;
        public int FrameWid;
        public int PathWid;
        public int FingersInt;
        /// <summary>
        /// 0 gives eight bars, 1 four diagonal bands, 2 both; any other value leaves Areas null.
        /// </summary>
        public int PatternType;
        /// <summary>
        /// Slice length handed to horizontal bars as is; vertical bars and diagonals get values
        /// derived from it.
        /// </summary>
        public int SliceSizeOfBar;
        public int Fingers = 2;
        public int FailLimit = 3;
        /// <summary>
        /// Outcome text: "PASS" or a "FAIL (...)" reason, with empty meaning no outcome yet.
        /// </summary>
        public string RetMsg = "";
        /// <summary>
        /// Grid lines filled by SetCoordinate: _x0.._x3 step inward from the left frame, _x7.._x4
        /// from the right, and the _y fields likewise from top and bottom.
        /// </summary>
        private int _x0;
        private int _x1;
        private int _x2;
        private int _x3;
        private int _x4;
        private int _x5;
        private int _x6;
        private int _x7;
        private int _y0;
        private int _y1;
        private int _y2;
        private int _y3;
        private int _y4;
        private int _y5;
        private int _y6;
        private int _y7;
        /// <summary>
        /// Started by ClearDrawing and restarted on each passed stage, so the time limit applies
        /// per stage.
        /// </summary>
        private Stopwatch TimeStart = new Stopwatch();
        /// <summary>
        /// Scanned at the end of Load; WndProc opens the touch device from its DeviceInfoList.
        /// </summary>
        private readonly WindowsUsb.DeviceManager device_manager = new WindowsUsb.DeviceManager();
        private readonly System.Windows.Forms.Timer RefreshTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Filled by WndProc and emptied by RefreshTimer_Elapsed, always under GraphicLock.
        /// </summary>
        private readonly List<SelsaTia.TouchReport> TouchReportToDrawList = new List<TouchReport>(100);
        /// <summary>
        /// Guards the report list and drawing into _BGfx. Monitor locks are reentrant, so DrawBkgnd
        /// and DrawPath can take it again when called from inside RefreshTimer_Elapsed.
        /// </summary>
        private readonly object GraphicLock = new object();

        /// <summary>
        /// Stage n uses Areas[2n] and Areas[2n+1], so the number of stages is Areas.Length / 2.
        /// </summary>
        private BaseAreaWithSlices[] Areas;
        private bool _closeForm;
        /// <summary>
        /// Set while a timerCheck tick is running, so an overlapping tick returns early unless the
        /// form is closing.
        /// </summary>
        private bool _timerBusy;
        /// <summary>
        /// Index of the current pair of areas.
        /// </summary>
        private int _stage;
        /// <summary>
        /// Set once the last stage passes; it stops further judging and background drawing, and it
        /// triggers closing.
        /// </summary>
        private bool _testComplete;
        /// <summary>
        /// Opened lazily by the first raw input report that matches a listed device.
        /// </summary>
        private SolroviaDevice _device = null;
        /// <summary>
        /// All drawing goes into this off-screen buffer; only OnPaint puts it on the window.
        /// </summary>
        private BufferedGraphicsContext _BGfxContext;
        private BufferedGraphics _BGfx;

        private StringFormat ValueStringFormat = new StringFormat
        { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        /// <summary>
        /// Countdown text set by DisplayDrawStatus and drawn centered over the buffer by OnPaint.
        /// </summary>
        private string paintStatus;

        #endregion

        #region Constructors

        /// <summary>
        /// Makes the window borderless, maximized and topmost. The Exit menu item goes through
        /// ReturnMsg, so a cancel is recorded in RetMsg.
        /// </summary>
        public FormDrawOneStageFillTwoBars()
        {
            InitializeComponent();
            // Reports queued by WndProc are drained about every 30 ms.
            RefreshTimer.Interval = 30;
            RefreshTimer.Tick += RefreshTimer_Elapsed;
            // Kept off until Load has built Areas, because its tick can call ClearAreas, which
            // indexes Areas.
            timerCheck.Enabled = false;
            _stage = 0;
            _closeForm = false;
            _testComplete = false;
            Location = new Point(0, 0);
            WindowState = FormWindowState.Maximized;
            FormBorderStyle = FormBorderStyle.None;
            ContextMenu = new ContextMenu();
            ContextMenu.MenuItems.Add("Exit", (s, e) => ReturnMsg());
            TopMost = true;
        }
        #endregion

        #region Form Events

        /// <summary>
        /// Order matters: the buffer is allocated, Areas is sized by PatternType, the scaled sizes
        /// feed SetCoordinate, which feeds SetDrawArea, and only then does ClearDrawing draw stage
        /// 0 and start the clock.
        /// </summary>
        private void FormDrawOneStageFillTwoBars_Load(object sender, EventArgs e)
        {
            // This timer ticks through the message loop on this thread, so no tick runs before
            // Load returns and Areas is built.
            RefreshTimer.Start();
            DoubleBuffered = true;

            _BGfxContext = BufferedGraphicsManager.Current;
            using (Graphics gfx = CreateGraphics())
            {
                // The buffer takes the form's size at this point; later size changes do not
                // reallocate it.
                _BGfx = _BGfxContext.Allocate(gfx,
                    new Rectangle(0, 0, Width, Height));
            }

            // 8 areas make four stages, 4 make two, and 12 make six.
            switch (PatternType)
            {
                case 0:
                    Areas = new BaseAreaWithSlices[8];
                    break;

                case 1:
                    Areas = new BaseAreaWithSlices[4];
                    break;

                case 2:
                    Areas = new BaseAreaWithSlices[12];

                    break;
            }

            // Registration is what makes WM_INPUT messages reach WndProc.
            TouchInput.RegisterTouchInput(Handle);

            // Ceiling keeps any nonzero width at one pixel or more. For example, PathWid 100,
            // Height 1080 and TpHeight 4096 give 26.37, which becomes 27.
            DwPathHei = (int)Math.Ceiling((float)PathWid * Height / TpHeight);
            DwPathWid = (int)Math.Ceiling((float)PathWid * Width / TpWidth);
            DwFrameHei = (int)Math.Ceiling((float)FrameWid * Height / TpHeight);
            DwFrameWid = (int)Math.Ceiling((float)FrameWid * Width / TpWidth);
            DwFingersIntW = (int)Math.Ceiling((float)FingersInt * Width / TpWidth);
            DwFingersIntH = (int)Math.Ceiling((float)FingersInt * Height / TpHeight);
            SetCoordinate();
            SetDrawArea();

            timerCheck.Enabled = true;
            // Clears RetMsg, draws the gray areas of stage 0 and starts TimeStart.
            ClearDrawing();
            timerCheck.Enabled = true;
            device_manager.ScanDeviceControlList();

        }

        private void FormDrawOneStageFillTwoBars_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape, which cancels the test.
            if (e.KeyChar == 27)
            {
                ReturnMsg();
            }
        }

        /// <summary>
        /// Every tick repaints. After a pass it blocks the UI thread for 500 ms, then marks the
        /// form for closing; otherwise it refreshes the countdown, which can itself end the test.
        /// </summary>
        private void timerCheck_Tick(object sender, EventArgs e)
        {
            Invalidate();

            if (_testComplete == true)
            {
                Thread.Sleep(500);
                _closeForm = true;
            }
            // A close request passes even while busy, so a finished test is never held open by the
            // guard.
            if ((_closeForm == false) && (_timerBusy))
            {
                return;
            }
            _timerBusy = true;
            if (_closeForm)
            {
                // RetMsg is already "PASS" or a failure here, so ReturnMsg keeps it.
                ReturnMsg();
            }
            else
            {
                DisplayDrawStatus();
            }
            _timerBusy = false;
        }

        /// <summary>
        /// Stops timerCheck so no further tick runs. It writes the cancel reason only when no
        /// outcome exists, so a "PASS" or time-up message survives Escape or Exit.
        /// </summary>
        private void ReturnMsg()
        {
            timerCheck.Enabled = false;
            if (RetMsg == "")
            {
                RetMsg = "FAIL (User Canceled)";
            }
            Close();
        }

        /// <summary>
        /// Draws the buffer and the status text in one locked step, so a drain cannot draw into the
        /// buffer halfway through.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            lock (GraphicLock)
            {
                _BGfx?.Render(e.Graphics);

                SizeF measureString;
                if (paintStatus != null)
                {
                    using (Font measureFont = new Font("Arial", 14, FontStyle.Bold))
                        measureString = e.Graphics.MeasureString(paintStatus, measureFont);
                    // Measuring and drawing use the same font, so the text centers. For example,
                    // Width 1920 and a text width of 300 put its left edge at 810.
                    float extraSpaceWidth = Width - measureString.Width;
                    float extraSpaceHeight = Height - measureString.Height;
                    float centerPositionWidth = extraSpaceWidth / 2;
                    float centerPositionHeight = extraSpaceHeight / 2;

                    RectangleF rectangle = new RectangleF
                        (new PointF(centerPositionWidth, centerPositionHeight), measureString);
                    using (Font statusFont = new Font("Arial", 14, FontStyle.Bold))
                        e.Graphics.DrawString(paintStatus, statusFont,
                                                                Brushes.Yellow, rectangle, ValueStringFormat);
                }
            }
        }

        #endregion

        #region Process Input Event

        protected override void WndProc(ref Message m)
        {
            // This message is returned on before base.WndProc, so the form never handles it.
            const int WM_UPDATEUISTATE = 0x0128;
            const int WM_INPUT = 0xff;

            RawInputInfo rawInfo;
            SelsaTia.TouchReport[] infos = null;
            if (m.Msg == WM_UPDATEUISTATE)
            {
                return;
            }
            if (m.Msg == WM_INPUT)
            {
                rawInfo = RawInputInfo.FromMessage(ref m);
                // Only raw reports whose first byte is 0x01 are parsed; all other input goes
                // straight to base.WndProc.
                if (rawInfo != null && rawInfo.RawInputReport[0] == 0x01)
                {
                    // The device is opened again while it is null or NullDevice, so a failed open
                    // is retried on the next report.
                    if (_device == null || _device == SolroviaDevice.NullDevice)
                        SolroviaDevice.TryOpenSolroviaDevice(device_manager.DeviceInfoList,
                            rawInfo.DevicePathName, ref _device);

                    // This early return, like the one for null reports, skips base.WndProc for
                    // that message.
                    if (_device == null) return;

                    _device.ParseHidLinkCollectionNodes();

                    infos = TouchInput.GetTouchReports(rawInfo, _device);

                    if (infos == null) return;

                    if (infos != null)
                    {
                        // Uses the same lock as the drain in RefreshTimer_Elapsed, which iterates
                        // and clears this list.
                        lock (GraphicLock)
                        {
                            TouchReportToDrawList.AddRange(infos);
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }

        #endregion

        #region Miscellaneous Events

        /// <summary>
        /// Handles queued reports in arrival order. For each one it judges a full lift, clears on
        /// extra fingers and then draws; at the end it clears the list so no report is handled
        /// twice.
        /// </summary>
        private void RefreshTimer_Elapsed(object sender, EventArgs e)
        {
            lock (GraphicLock)
            {
                foreach (TouchReport t in TouchReportToDrawList)
                {
                    if (t != null)
                    {
                        if (t.AllTipOff)
                        {
                            // A full lift is the only moment a stage is judged, so its areas must
                            // be completed without lifting all fingers.
                            FillBarAdvancedCondtion();
                        }

                        if (t.NumTouches > 2)
                        {
                            // For example, MaxPoints 10 checks ids 3 to 10; any of them found with
                            // flags 0 wipes both current areas.
                            for (int index = TARGET_TEST_FINGERS; index < t.MaxPoints; index++)
                            {
                                TouchPoint? value = t.FindPointById(index + 1);

                                if (value.HasValue && value.Value.flags == 0)
                                {
                                    ClearAreas();
                                }
                            }
                        }

                        // The report is still drawn after judging, so after a stage advances its
                        // points are tested against the next stage's areas.
                        DrawArea(t);
                    }
                }

                Invalidate();
                TouchReportToDrawList.Clear();
            }
        }

        private void FormDrawOneStageFillTwoBars_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Exceptions are swallowed so the form still finishes closing.
        /// </summary>
        private void FormDrawOneStageFillTwoBars_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                TouchInput.UnregisterTouchInput(Handle);
                device_manager.DeviceInfoList.Clear();
                RefreshTimer.Dispose();
            }
            catch
            {
                // ignored
            }
        }
        #endregion

        #region methods & deletates

        /// <summary>
        /// Clamps a point into the frame. For example, with Width 1920 and DwFrameWid 20, x = 5
        /// becomes 20, and any x of 1899 or more becomes 1898.
        /// </summary>
        private void FineTunePoint(ref int x, ref int y)
        {
            if (x < DwFrameWid - 1)
                x = DwFrameWid;
            if (x >= Width - DwFrameWid - 1)
                x = Width - DwFrameWid - 2;
            if (y < DwFrameHei - 1)
                y = DwFrameHei;
            if (y >= Height - DwFrameHei - 1)
                y = Height - DwFrameHei - 2;
        }

        private void FillBarAdvancedCondtion()
        {
            // A stage passes only when both of its areas are complete. Once the test has passed,
            // a later lift judges nothing, so it cannot advance the stage and wipe the PASS.
            if (_testComplete)
            {
                return;
            }
            // For example, with 8 areas the stages are 0 to 3, and a lift at stage 3 with both
            // areas complete gives PASS.
            if (Areas[_stage * 2].AreaComplete() && Areas[_stage * 2 + 1].AreaComplete())
            {
                if (_stage == Areas.Length / 2 - 1)
                {
                    if ((_stage + 1) * 2 >= Areas.Length && _testComplete == false)
                    {
                        Invalidate();
                        // Setting _stage back to 0 is harmless here: DrawBkgnd draws nothing
                        // once _testComplete is set, and no later lift is judged.
                        _stage = 0;
                        RetMsg = "PASS";
                        _testComplete = true;
                        return;
                    }
                }
                else
                {
                    _stage++;
                }

                // Each advanced stage gets the full TimeLimit again and its gray areas drawn on a
                // cleared buffer.
                TimeStart.Restart();
                ClearDrawing();
            }
            else
            {
                // An incomplete lift erases both areas of the stage, so they must be filled again
                // from the start.
                ClearAreas();
            }
        }

        /// <summary>
        /// Maps each touch point from normalized panel coordinates to form pixels for the current
        /// screen rotation, clamps it inside the frame and offers it to both current areas. A
        /// non-null result makes that area repaint all of its filled slices in cyan.
        /// </summary>
        private void DrawArea(TouchReport r)
        {
            for (int j = 0; j < r.NumTouches; j++)
            {
                int x, y;
                if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle90)
                {
                    // For example, at 90 degrees with a 1080x1920 form, Normalized (0.25, 0.5)
                    // maps to x = 1080 - 540 = 540 and y = 480.
                    x = Width - (int)Math.Ceiling(r.Points[j].Normalized.Y * Width);
                    y = (int)Math.Ceiling(r.Points[j].Normalized.X * Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle180)
                {
                    x = Width - (int)Math.Ceiling(r.Points[j].Normalized.X * Width);
                    y = Height - (int)Math.Ceiling(r.Points[j].Normalized.Y * Height);
                }
                else if (SystemInformation.ScreenOrientation == ScreenOrientation.Angle270)
                {
                    x = (int)Math.Ceiling(r.Points[j].Normalized.Y * Width);
                    y = Height - (int)Math.Ceiling(r.Points[j].Normalized.X * Height);
                }
                else
                {
                    x = (int)Math.Ceiling(r.Points[j].Normalized.X * Width);
                    y = (int)Math.Ceiling(r.Points[j].Normalized.Y * Height);
                }

                FineTunePoint(ref x, ref y);
                PointF[] limit1 = Areas[_stage * 2].GetNeedDrawArea(new Point(x, y));
                PointF[] limit2 = Areas[_stage * 2 + 1].GetNeedDrawArea(new Point(x, y));

                // No lock is taken here; the only caller, RefreshTimer_Elapsed, already holds
                // GraphicLock.
                Graphics gfx = _BGfx?.Graphics;
                if (limit2 != null)
                {
                    for (int a = 0; a < Areas[_stage * 2 + 1].Slices.Length; a++)
                    {
                        if (Areas[_stage * 2 + 1].Slices[a].Filled)
                        {
                            try
                            {
                                gfx.FillPolygon(Brushes.Cyan, Areas[_stage * 2 + 1].Slices[a].AreaByPoints);
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }
                if (limit1 != null)
                {
                    for (int a = 0; a < Areas[_stage * 2].Slices.Length; a++)
                    {
                        if (Areas[_stage * 2].Slices[a].Filled)
                        {
                            try
                            {
                                gfx.FillPolygon(Brushes.Cyan, Areas[_stage * 2].Slices[a].AreaByPoints);
                            }
                            catch
                            {
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the slices of both current areas and redraws the stage background over the cyan.
        /// </summary>
        private void ClearAreas()
        {
            Areas[_stage * 2].ClearSliceAreas();
            Areas[_stage * 2 + 1].ClearSliceAreas();
            DrawBkgnd();
        }

        #endregion

        #region private methods

        private void DisplayDrawStatus()
        {
            var elapsed = TimeStart.ElapsedMilliseconds;
            // Integer division counts whole seconds. For example, TimeLimit 30 and 12,500 ms
            // elapsed leave 18.
            long timeRemain = TimeLimit - elapsed / 1000;

            if (timeRemain < 0)
                timeRemain = 0;

            // Time-up fails only an unfinished test; closing goes through Close directly, so
            // RetMsg keeps the time-up reason.
            if (timeRemain <= 0 && !_testComplete)
            {
                ClearAreas();
                timerCheck.Enabled = false;
                RetMsg = "FAIL (Time is up)";
                Close();
            }
            paintStatus = @"2 Fingers Drawing Test: ";
            paintStatus += " Time Left : " + timeRemain + " sec";
        }

        private void ClearDrawing()
        {
            // Once time is up this does nothing, so the failure reason cannot be erased.
            if (RetMsg.Contains("Time is up"))
            {
                return;
            }
            RetMsg = "";
            // Refresh paints synchronously before the buffer is redrawn.
            Refresh();
            DrawBkgnd();
            TimeStart.Restart();
        }

        /// <summary>
        /// Fills an area's whole outline into the back buffer; DrawBkgnd uses it for the gray guide
        /// shapes.
        /// </summary>
        private void DrawPath(BaseAreaWithSlices areaSlice, Color color)
        {
            lock (GraphicLock)
            {
                using (SolidBrush areaBrush = new SolidBrush(color))
                    _BGfx?.Graphics.FillPolygon(areaBrush, areaSlice.AreaByPoints);
            }
        }

        private void DrawBkgnd()
        {
            lock (GraphicLock)
            {
                // Clears the buffer to the form's black background before the current areas are
                // drawn.
                _BGfx?.Graphics.Clear(BackColor);
            }

            // After a pass nothing but the cleared buffer is drawn.
            if (_stage*2 < Areas.Length && _testComplete == false)
            {
                DrawPath(Areas[_stage * 2], Color.Gray);
                DrawPath(Areas[_stage * 2 + 1], Color.Gray);
            }
        }

        /// <summary>
        /// Lays out frame, path, gap, path from each edge. For example, Width 1920, DwFrameWid 20,
        /// DwPathWid 50 and DwFingersIntW 30 give _x0..._x3 = 20, 70, 100, 150 and _x7..._x4 =
        /// 1900, 1850, 1820, 1770.
        /// </summary>
        private void SetCoordinate()
        {
            _x0 = DwFrameWid;
            _x1 = _x0 + DwPathWid;
            _x2 = _x1 + DwFingersIntW;
            _x3 = _x2 + DwPathWid;
            _x7 = Width - DwFrameWid;
            _x6 = _x7 - DwPathWid;
            _x5 = _x6 - DwFingersIntW;
            _x4 = _x5 - DwPathWid;
            _y0 = DwFrameHei;
            _y1 = _y0 + DwPathHei;
            _y2 = _y1 + DwFingersIntH;
            _y3 = _y2 + DwPathHei;
            _y7 = Height - DwFrameHei;
            _y6 = _y7 - DwPathHei;
            _y5 = _y6 - DwFingersIntH;
            _y4 = _y5 - DwPathHei;

        }

        /// <summary>
        /// Builds the eight bars of SetRectangleArea at indexes 0 to 7 and the four diagonal bands
        /// of SetCrossArea at 8 to 11, making six stages.
        /// </summary>
        private void SetRectangleAndCrossArea()
        {
            int width = _x7 - _x0;
            int height = _y7 - _y0;

            RectangleF rectangle = new RectangleF(_x0, _y0, width, _y1 - _y0);
            // Stage 0 is the two top horizontal bars; stages 1 to 3 are the right vertical pair,
            // the bottom horizontal pair and the left vertical pair.
            Areas[0] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x0, _y2, width, _y3 - _y2);
            Areas[1] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x6, _y0, _x7 - _x6, height);
            // Integer arithmetic truncates here. For example, SliceSizeOfBar 40, height 1040 and
            // width 1880 give 22.
            Areas[2] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);

            rectangle = new RectangleF(_x4, _y0, _x5 - _x4, height);
            Areas[3] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);

            rectangle = new RectangleF(_x0, _y6, width, _y7 - _y6);
            Areas[4] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x0, _y4, width, _y5 - _y4);
            Areas[5] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x0, _y0, _x1 - _x0, height);
            Areas[6] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);

            rectangle = new RectangleF(_x2, _y0, _x3 - _x2, height);
            Areas[7] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);

            // A band from the upper left toward the lower right, paired with the parallel band
            // built next.
            PointF topPoint = new PointF(_x1, _y2);
            PointF rightPoint = new PointF(_x5, _y6);
            PointF bottomPoint = new PointF(_x4, _y7);
            PointF leftPoint = new PointF(_x0, _y3);

            PointF[] points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            // The diagonal slice length is the hypotenuse of the horizontal and vertical slice
            // sizes, truncated. For example, sqrt(40² + 22²) = 45.65, which becomes 45.
            int backSlashSlice = (int)Math.Sqrt(Math.Pow(SliceSizeOfBar, 2) +
                                                                            Math.Pow(SliceSizeOfBar * height / width, 2));
            Areas[8] = new SlashWithSlices(points, SlashWithSlices.SlashType.BackSlash, backSlashSlice);

            topPoint = new PointF(_x3, _y0);
            rightPoint = new PointF(_x7, _y4);
            bottomPoint = new PointF(_x6, _y5);
            leftPoint = new PointF(_x2, _y1);

            points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            Areas[9] = new SlashWithSlices(points, SlashWithSlices.SlashType.BackSlash, backSlashSlice);

            // These two bands run from the upper right toward the lower left and form the last
            // stage.
            topPoint = new PointF(_x6, _y2);
            rightPoint = new PointF(_x2, _y6);
            bottomPoint = new PointF(_x3, _y7);
            leftPoint = new PointF(_x7, _y3);

            points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            Areas[MAX_FINGERS] = new SlashWithSlices(points, SlashWithSlices.SlashType.Slash, backSlashSlice);

            topPoint = new PointF(_x4, _y0);
            rightPoint = new PointF(_x0, _y4);
            bottomPoint = new PointF(_x1, _y5);
            leftPoint = new PointF(_x5, _y1);

            points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            Areas[11] = new SlashWithSlices(points, SlashWithSlices.SlashType.Slash, backSlashSlice);

        }

        /// <summary>
        /// Builds the same four diagonal bands at indexes 0 to 3, making two stages; each pair
        /// shares a direction.
        /// </summary>
        private void SetCrossArea()
        {
            int width = _x7 - _x0;
            int height = _y7 - _y0;

            PointF topPoint = new PointF(_x1, _y2);
            PointF rightPoint = new PointF(_x5, _y6);
            PointF bottomPoint = new PointF(_x4, _y7);
            PointF leftPoint = new PointF(_x0, _y3);

            PointF[] points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            int backSlashSlice = (int)Math.Sqrt(Math.Pow(SliceSizeOfBar, 2) +
                                                                            Math.Pow(SliceSizeOfBar * height / width, 2));
            Areas[0] = new SlashWithSlices(points, SlashWithSlices.SlashType.BackSlash, backSlashSlice);

            topPoint = new PointF(_x3, _y0);
            rightPoint = new PointF(_x7, _y4);
            bottomPoint = new PointF(_x6, _y5);
            leftPoint = new PointF(_x2, _y1);

            points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            Areas[1] = new SlashWithSlices(points, SlashWithSlices.SlashType.BackSlash, backSlashSlice);

            topPoint = new PointF(_x6, _y2);
            rightPoint = new PointF(_x2, _y6);
            bottomPoint = new PointF(_x3, _y7);
            leftPoint = new PointF(_x7, _y3);

            points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            Areas[2] = new SlashWithSlices(points, SlashWithSlices.SlashType.Slash, backSlashSlice);

            topPoint = new PointF(_x4, _y0);
            rightPoint = new PointF(_x0, _y4);
            bottomPoint = new PointF(_x1, _y5);
            leftPoint = new PointF(_x5, _y1);

            points = new PointF[] { topPoint, rightPoint, bottomPoint, leftPoint };
            Areas[3] = new SlashWithSlices(points, SlashWithSlices.SlashType.Slash, backSlashSlice);

        }

        /// <summary>
        /// Builds four stages of parallel bars: top, right, bottom and left. The vertical bars
        /// scale their slice size by height over width.
        /// </summary>
        private void SetRectangleArea()
        {
            int width = _x7 - _x0;
            int height = _y7 - _y0;

            RectangleF rectangle = new RectangleF(_x0, _y0, width, _y1 - _y0);
            Areas[0] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x0, _y2, width, _y3 - _y2);
            Areas[1] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x6, _y0, _x7 - _x6, height);
            Areas[2] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);

            rectangle = new RectangleF(_x4, _y0, _x5 - _x4, height);
            Areas[3] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);

            rectangle = new RectangleF(_x0, _y6, width, _y7 - _y6);
            Areas[4] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x0, _y4, width, _y5 - _y4);
            Areas[5] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Horizontal, SliceSizeOfBar);

            rectangle = new RectangleF(_x0, _y0, _x1 - _x0, height);
            Areas[6] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);

            rectangle = new RectangleF(_x2, _y0, _x3 - _x2, height);
            Areas[7] = new RectangleWithSlices(rectangle, RectangleWithSlices.BarDirection.Vertical, SliceSizeOfBar * height / width);
        }

        /// <summary>
        /// The cases must match the array sizes Load allocates for each PatternType.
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
                    break;

                case 2:
                    SetRectangleAndCrossArea();
                    break;
            }
        }
        #endregion

    }
}
