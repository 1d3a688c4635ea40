/*
 * Runs a full-screen two-finger touch test in which touches must fill target bars two at a time.
 * WndProc queues raw-input touch reports, and every 30 ms RefreshTimer_Elapsed maps them to form
 * pixels and fills slices of the current pair on an off-screen buffer that OnPaint copies to the
 * screen. When every finger lifts, the pair is judged: passing moves to the next pair, failing
 * clears it and counts a failure. timerCheck counts down TimeLimit and closes the form with RetMsg
 * holding PASS or a FAIL reason. The caller must set the public layout fields before the form
 * loads, because Load builds every area from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Drawing.SelsaTia;
using Drawing.WindowsUsb;
using Drawing.Device;

namespace Drawing
{
    /// <summary>
    /// Form for parsing and displaying touch input.
    /// </summary>
    public class FormDrawOneStageFillTwoDirs : Form
    {
        private const int MAX_FINGERS = 10;
        private const int TARGET_TEST_FINGERS = 2;
        private const int WM_INPUT = 0x00FF;
        private const int WM_UPDATEUISTATE = 0x0128;
        private const byte TOUCH_REPORT_ID = 1;
        public int Fingers = TARGET_TEST_FINGERS;
        /// <summary>
        /// ClearAreas ends the test once the failures on the current pair reach this value. With 3,
        /// the third cleared attempt closes the form.
        /// </summary>
        public int FailLimit = 3;
        /// <summary>
        /// These are pixel equivalents of PathWid, FrameWid and FingersInt. Load computes them by
        /// scaling from the TpWidth/TpHeight range to the form's Width/Height and rounding up.
        /// </summary>
        public int DwPathWid, DwPathHei, DwFrameWid, DwFrameHei, DwFingersIntW, DwFingersIntH;
        /// <summary>
        /// Load reads these inputs to size and lay out the areas. TimeLimit is the countdown for
        /// each attempt, in seconds.
        /// </summary>
        public int TpWidth, TpHeight, TimeLimit, FrameWid, PathWid, FingersInt, PatternType, SliceSizeOfBar;
        /// <summary>
        /// SetCoordinate sets these grid lines. x0..x3 step inward from the left frame edge (path,
        /// finger gap, path), and x4..x7 mirror them from the right. The y values do the same
        /// vertically.
        /// </summary>
        int _x0, _x1, _x2, _x3, _x4, _x5, _x6, _x7;
        int _y0, _y1, _y2, _y3, _y4, _y5, _y6, _y7;
        /// <summary>
        /// This is the result handed back: "PASS", a FAIL reason, or empty, which ReturnMsg turns
        /// into the user-canceled failure.
        /// </summary>
        public string RetMsg = "";
        /// <summary>
        /// The targets are taken two at a time: stage n uses Areas[2n] and Areas[2n+1].
        /// </summary>
        BaseAreaWithSlices[] Areas;
        /// <summary>
        /// ClearAreas, or timerCheck after a pass, sets this flag, and the next timerCheck tick
        /// then closes the form.
        /// </summary>
        bool _closeForm = false;
        /// <summary>
        /// This flag guards timerCheck_Tick against running again while a tick is still in
        /// progress.
        /// </summary>
        bool _timerBusy;
        /// <summary>
        /// This is the index of the current pair. Only FillBarAdvancedCondtion changes it.
        /// </summary>
        private int _stage = 0;
        bool _testComplete = false;

        /// <summary>
        /// This counts failed attempts on the current pair. It is reset only when a pair passes.
        /// </summary>
        private int _currentFailTimes = 0;
        /// <summary>
        /// This times the current attempt. It is restarted on the first report after isFirst is
        /// set, on every clear, and on each stage change.
        /// </summary>
        System.Diagnostics.Stopwatch TimeStart = new Stopwatch();
        WindowsUsb.DeviceManager device_manager = new WindowsUsb.DeviceManager();
        /// <summary>
        /// The device is opened lazily, from the device path of the first touch report.
        /// </summary>
        private SolroviaDevice _device = null; 
        System.Windows.Forms.Timer RefreshTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// This lock guards TouchReportToDrawList and the back buffer. All users run on the UI
        /// thread, and DrawArea can lock again inside RefreshTimer_Elapsed because Monitor locks
        /// are reentrant.
        /// </summary>
        private readonly object GraphicLock = new object();
      
        /// <summary>
        /// List of touch points to draw
        /// </summary>
        List<Drawing.SelsaTia.TouchReport> TouchReportToDrawList;
        private System.Windows.Forms.Timer timerCheck;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// DrawArea, DrawPath and DrawBkgnd draw into this off-screen buffer, and OnPaint copies it
        /// to the window.
        /// </summary>
        System.Drawing.BufferedGraphicsContext _BGfxContext = null;
        System.Drawing.BufferedGraphics _BGfx = null;
        System.Drawing.StringFormat ValueStringFormat = new System.Drawing.StringFormat()
        {
            Alignment = System.Drawing.StringAlignment.Center,
            LineAlignment = System.Drawing.StringAlignment.Center
        };
        /// <summary>
        /// While this is true, the next touch report restarts TimeStart.
        /// </summary>
        bool isFirst = true;
        /// <summary>
        /// DisplayDrawStatus builds this countdown text, and OnPaint draws it centered over the
        /// buffer.
        /// </summary>
        string paintStatus;

        /// <summary>
        /// Constructs a <see cref="FormDrawOneStageFillTwoDirs"/>
        /// </summary>
        public FormDrawOneStageFillTwoDirs()
        {
            InitializeComponent();
            TouchReportToDrawList = new List<SelsaTia.TouchReport>(100);
            // This timer drains queued touch reports every 30 ms. Load starts it.
            RefreshTimer.Interval = 30;
            RefreshTimer.Tick += RefreshTimer_Elapsed;
            // timerCheck stays off until Load has built the areas, because a tick can reach
            // ClearAreas and DrawBkgnd, which index Areas.
            this.timerCheck.Enabled = false;
            _stage = 0;
            _closeForm = false;
            _testComplete = false;
            this.Location = new Point(0, 0);
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ContextMenu = new ContextMenu();
            // Right-click Exit and the Escape key both end through ReturnMsg, so an unset RetMsg
            // becomes a cancel.
            ContextMenu.MenuItems.Add("Exit", (s, e) => { ReturnMsg(); });
            TopMost = true;
        }
        
        private void FormDrawOneStageFillTwoBars_Load(object sender, EventArgs e)
        {
            RefreshTimer.Start();
            // Make sure drawing happens in background.
            this.DoubleBuffered = true;

            // Get the current buffered graphics context.
            _BGfxContext = System.Drawing.BufferedGraphicsManager.Current;

            // Create our graphics context using the the bounds of the form.
            using (Graphics g = this.CreateGraphics())
            {
                // The buffer covers the form's bounds as they are during Load. The layout below
                // uses the same Width and Height.
                _BGfx = _BGfxContext.Allocate(g, new Rectangle(0, 0, this.Width, this.Height));
            }
            // The array size fixes the number of stages: 8 rectangles give 4 pairs, 4 diagonals
            // give 2, and 12 give 6. Any other PatternType leaves Areas null, and SetDrawArea then
            // builds nothing.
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
            
            Drawing.SelsaTia.TouchInput.RegisterTouchInput(this.Handle);
            // Example: PathWid 7, Height 1080 and TpHeight 300 give 7 * 1080 / 300 = 25.2, which
            // rounds up to 26 pixels.
            DwPathHei = (int)Math.Ceiling(PathWid * (float)Height / TpHeight);
            DwPathWid = (int)Math.Ceiling(PathWid * (float)Width / TpWidth);
            DwFrameHei = (int)Math.Ceiling(FrameWid * (float)Height / TpHeight);
            DwFrameWid = (int)Math.Ceiling(FrameWid * (float)Width / TpWidth);
            DwFingersIntW = (int)Math.Ceiling(FingersInt * (float)Width / TpWidth);
            DwFingersIntH = (int)Math.Ceiling(FingersInt * (float)Height / TpHeight);

            // SetCoordinate must run before SetDrawArea, because every area is built from the grid
            // lines.
            SetCoordinate();
            SetDrawArea();
            this.timerCheck.Enabled = true;
            // This paints the gray paths of stage 0 and restarts the countdown.
            ClearDrawing();
            this.timerCheck.Enabled = true;
            device_manager.ScanDeviceControlList();
        }
        private void FormDrawOneStageFillTwoBars_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                ReturnMsg();
            }
        }
        /// <summary>
        /// timerCheck has no Interval set here, so it ticks at the WinForms default of 100 ms. Each
        /// tick repaints, updates the countdown text, and closes the form once _closeForm is set.
        /// </summary>
        private void timerCheck_Tick(object sender, EventArgs e)
        {
            Invalidate();
            if (_testComplete)
            {
                // Sleep blocks the UI thread for 500 ms. _closeForm then makes this same tick call
                // ReturnMsg.
                System.Threading.Thread.Sleep(500);
                _closeForm = true;
            }
            // A new tick is skipped while an earlier one is still running, unless the form is
            // closing.
            if (_closeForm == false && _timerBusy == true) return;
            _timerBusy = true;
            if (_closeForm) ReturnMsg();
            else DisplayDrawStatus();
            _timerBusy = false;
        }
        private void ReturnMsg()
        {
            // Disabling timerCheck stops any further tick after Close. A PASS or FAIL already in
            // RetMsg is kept; only an empty RetMsg is recorded as a cancel.
            timerCheck.Enabled = false;
            if (RetMsg == "") RetMsg = "FAIL (User Canceled)";
            this.Close();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            lock (GraphicLock)
            {
                // The buffer is copied first so that the status text ends up drawn over the bars.
                if (_BGfx != null) _BGfx.Render(e.Graphics);
                SizeF p = new SizeF();
                p = e.Graphics.MeasureString(paintStatus, new System.Drawing.Font("Arial", 14, FontStyle.Bold));
                float x = (this.Width - p.Width) / 2;
                float y = (this.Height - p.Height) / 2;
                RectangleF rect = new RectangleF(new PointF(x, y), p);
                e.Graphics.DrawString(paintStatus, new System.Drawing.Font("Arial", 14, FontStyle.Bold), Brushes.Yellow, rect, ValueStringFormat);
            }
        }
        protected override void WndProc(ref Message m)
        {
            // WM_UPDATEUISTATE returns without reaching base.WndProc, so the default handling of
            // that message never runs for this form.
            if (m.Msg == WM_UPDATEUISTATE)
            {
                return;
            }
            if (m.Msg == WM_INPUT)
            {
                Win32Api.RawInputInfo ri = Drawing.Win32Api.RawInputInfo.FromMessage(ref m);
                // Only raw-input reports whose first byte equals TOUCH_REPORT_ID are handled. Any
                // other message falls through to base.WndProc.
                if (ri != null && ri.RawInputReport[0] == TOUCH_REPORT_ID)
                {
                    // Opening is retried for each report while the device is still null or
                    // SolroviaDevice.NullDevice. It uses the path of the device that sent the
                    // report.
                    if ((_device == null) || ReferenceEquals(_device, SolroviaDevice.NullDevice))
                    {
                        SolroviaDevice.TryOpenSolroviaDevice(
                            device_manager.DeviceInfoList,
                            ri.DevicePathName,
                            ref _device);
                    }

                    // If no device could be opened, the message is dropped without reaching
                    // base.WndProc.
                    if (_device == null) return;

                    _device.ParseHidLinkCollectionNodes();

                    var tr = Drawing.SelsaTia.TouchInput.GetTouchReports(ri, _device);

                    if (tr == null) return;
                    if (tr != null)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                            // The countdown restarts when touching begins again after isFirst was
                            // armed.
                            TimeStart.Restart();
                        } 
                        // Reports are only queued here. RefreshTimer_Elapsed processes them and
                        // empties the list.
                        lock (GraphicLock) { TouchReportToDrawList.AddRange(tr); }
                    }
                }
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// This drains every queued report under the lock. It penalizes extra fingers, judges the
        /// pair when all contacts have lifted, and otherwise draws the touches.
        /// </summary>
        private void RefreshTimer_Elapsed(object sender, EventArgs e)
        {
            lock (GraphicLock)
            {
                foreach (SelsaTia.TouchReport r in TouchReportToDrawList)
                {
                    if (r != null)
                    {
                        // Point ids are 1-based, so i = 2 looks up id 3. With more than two
                        // touches, any point with id 3 or higher whose flags are 0 clears the pair
                        // and counts a failure.
                        if (r.NumTouches > 2)
                        {
                            for (int i = 2; i < r.MaxPoints; i++)
                            {
                                SelsaTia.TouchPoint? p = r.FindPointById(i + 1);
                                if (p != null && p.HasValue && p.Value.flags == 0)
                                {
                                    ClearAreas();
                                    this.isFirst = true;
                                }
                            }
                        }
                        // When every contact has lifted, the pair is judged. Otherwise the
                        // report's touches are drawn.
                        if (r.AllTipOff)
                        {
                            FillBarAdvancedCondtion();
                        }
                        else
                        {
                            for (int i = 0; i < r.MaxPoints; i++)
                            {
                                SelsaTia.TouchPoint? p = r.FindPointById(i + 1);
                                if (p != null && p.HasValue && p.Value.flags == 0)
                                {
                                    // A point with flags 0 arms isFirst, so the next queued report
                                    // restarts the countdown.
                                    this.isFirst = true;
                                }
                            }
                            DrawArea(r);
                        }
                    }
                }
                Invalidate();
                // The list is emptied after the loop so that each report is handled only once.
                TouchReportToDrawList.Clear();
            }    
        }
        private void FormDrawOneStageFillTwoBars_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // This stops raw touch delivery to this window and drops the scanned device list.
                Drawing.SelsaTia.TouchInput.UnregisterTouchInput(this.Handle);
                device_manager.DeviceInfoList.Clear();
            }
            catch // These exceptions are an uninteresting side effect of a not-crucial step being blocked. It's safe to ignore them.
            {

            }
        }
        
        /// <summary>
        /// This clamps a point inside the frame band. Example: with Width 1920 and DwFrameWid 20, x
        /// = 5 becomes 20, and x = 1899 (which is at least 1899) becomes 1898.
        /// </summary>
        void FineTunePoint(ref int x, ref int y)
        {
            if (x < this.DwFrameWid - 1) x = DwFrameWid;
            if (x >= this.Width - DwFrameWid - 1) x = this.Width - DwFrameWid - 2;
            if (y < this.DwFrameHei - 1) y = DwFrameHei;
            if (y >= this.Height - DwFrameHei - 1) y = this.Height - DwFrameHei - 2;
        }
        private void FillBarAdvancedCondtion()
        {
            // A pair is judged only when every finger has lifted. If both areas of the current
            // pair are complete, the test moves to the next pair. Otherwise the attempt is cleared
            // and counted as one failure. Once the test has passed, a later lift judges nothing,
            // so it cannot advance the stage and wipe the PASS before the form closes.
            if (_testComplete) return;
            // Example with PatternType 0 (8 areas, stages 0–3): at stage 3, 3 == 8 / 2 - 1 and (3
            // + 1) * 2 = 8 >= 8, so finishing Areas[6] and Areas[7] sets PASS. At stage 1,
            // finishing the pair moves to stage 2.
            if (Areas[_stage * 2].AreaComplete() && Areas[_stage * 2 + 1].AreaComplete())
            {
                if (_stage == (Areas.Length / 2 - 1))
                {
                    if (((_stage + 1) * 2) >= Areas.Length)
                    {
                        if (!_testComplete)
                        {
                            Invalidate();
                            // Returning here skips ClearDrawing, so RetMsg stays "PASS".
                            // _testComplete then stops DrawBkgnd from drawing paths.
                            _stage = 0;
                            RetMsg = "PASS";
                            _testComplete = true;
                            return;
                        }
                    }
                }
                else
                    _stage++;
                // Advancing resets the fail count. ClearDrawing then paints the new pair's gray
                // paths.
                TimeStart.Restart();
                _currentFailTimes = 0;
                ClearDrawing();
            }
            else
                ClearAreas();
        }
        
        /// <summary>
        /// For each touch of the report, this maps the touch to form pixels and tests it against
        /// both areas of the current pair. Any area whose GetNeedDrawArea returns non-null has its
        /// filled slices repainted on the back buffer.
        /// </summary>
        private void DrawArea(Drawing.SelsaTia.TouchReport r)
        {
            lock (GraphicLock)
            {
                for (int i = 0; i < r.NumTouches; i++)
                {
                    int x, y;
                    // Example for Angle90 with Normalized (0.25, 0.5) on a 1920×1080 form: x =
                    // 1920 - ceil(0.5 * 1920) = 960 and y = ceil(0.25 * 1080) = 270.
                    if (System.Windows.Forms.SystemInformation.ScreenOrientation == System.Windows.Forms.ScreenOrientation.Angle90)
                    {
                        x = Width - (int)Math.Ceiling(r.Points[i].Normalized.Y * Width);
                        y = (int)Math.Ceiling(r.Points[i].Normalized.X * Height);
                    }
                    else if (System.Windows.Forms.SystemInformation.ScreenOrientation == System.Windows.Forms.ScreenOrientation.Angle180)
                    {
                        x = Width - (int)Math.Ceiling(r.Points[i].Normalized.X * Width);
                        y = Height - (int)Math.Ceiling(r.Points[i].Normalized.Y * Height);
                    }
                    else if (System.Windows.Forms.SystemInformation.ScreenOrientation == System.Windows.Forms.ScreenOrientation.Angle270)
                    {
                        x = (int)Math.Ceiling(r.Points[i].Normalized.Y * Width);
                        y = Height - (int)Math.Ceiling(r.Points[i].Normalized.X * Height);
                    }
                    else
                    {
                        x = (int)Math.Ceiling(r.Points[i].Normalized.X * Width);
                        y = (int)Math.Ceiling(r.Points[i].Normalized.Y * Height);
                    }
                    // Clamping happens before hit-testing, so a touch in the outer frame still
                    // lands on the edge of the frame band.
                    FineTunePoint(ref x, ref y);
                    PointF[] p = Areas[_stage * 2].GetNeedDrawArea(new Point(x, y));
                    PointF[] p1 = Areas[_stage * 2 + 1].GetNeedDrawArea(new Point(x, y));
                    Graphics g = _BGfx?.Graphics;

                    // Every filled slice of the area is redrawn in cyan. Exceptions from filling
                    // this second area are discarded, while the loop for the first area below
                    // rethrows them.
                    if (p1 != null)
                    {
                        for (int j = 0; j < Areas[_stage * 2 + 1].Slices.Length; j++)
                        {
                            if (Areas[_stage * 2 + 1].Slices[j].Filled)
                            {
                                try
                                {
                                    g.FillPolygon(Brushes.Cyan, Areas[_stage * 2 + 1].Slices[j].AreaByPoints);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (p != null)
                    {
                        for (int j = 0; j < Areas[_stage * 2].Slices.Length; j++)
                        {
                            if (Areas[_stage * 2].Slices[j].Filled)
                            {
                                try
                                {
                                    g.FillPolygon(Brushes.Cyan, Areas[_stage * 2].Slices[j].AreaByPoints);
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
        }

        /// <summary>
        /// This resets the current pair, counts one failure, repaints the gray paths and restarts
        /// the countdown. It is reached from a timeout, from an extra finger, and from an
        /// incomplete lift. Reaching FailLimit records the failure and lets the next timerCheck
        /// tick close the form.
        /// </summary>
        private void ClearAreas()
        {
            Areas[_stage * 2].ClearSliceAreas();
            Areas[_stage * 2 + 1].ClearSliceAreas();
            _currentFailTimes++;
            DrawBkgnd();
            TimeStart.Restart();
            if (_currentFailTimes >= FailLimit)
            {
                RetMsg = "FAIL (FAIL Counts exceed.)";
                _closeForm = true;
            }
        }

        private void DisplayDrawStatus()
        {
            // Example: TimeLimit 30 with 12,500 ms elapsed gives 12,500 / 1000 = 12 in integer
            // division, so 18 seconds are left.
            Int64 LeftTime = this.TimeLimit - TimeStart.ElapsedMilliseconds / 1000;
            if (LeftTime < 0)
                LeftTime = 0;
            // At zero the attempt fails. ClearAreas restarts TimeStart, so the next tick shows the
            // full TimeLimit again.
            if (LeftTime <= 0 && !_testComplete)
            {
                ClearAreas();
            }
            paintStatus = "2 Fingers Drawing Test:  Time Left : " + LeftTime.ToString() + " sec" + Environment.NewLine + "Fail Count : " + _currentFailTimes.ToString();
        }
        private void ClearDrawing()
        {
            // A RetMsg containing "Time is up" is left unchanged and nothing is redrawn. Otherwise
            // RetMsg is emptied, the window repainted, the current pair's background redrawn, and
            // the countdown restarted.
            if (!RetMsg.Contains("Time is up"))
            {
                RetMsg = "";
                Refresh();
                DrawBkgnd();
                TimeStart.Restart();
            }
        }

        private void DrawPath(BaseAreaWithSlices areaSlice, Color color)
        {
            lock (GraphicLock)
            {
                Graphics g = _BGfx?.Graphics;
                using (SolidBrush areaBrush = new SolidBrush(color))
                    g.FillPolygon(areaBrush, areaSlice.AreaByPoints);
                // The blue arrow runs from the centroid of the area's first slice to that of its
                // last slice, marking the slice order across the bar.
                Pen arrow = new Pen(Color.FromArgb(255, 0, 0, 255), 15);
                arrow.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                arrow.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                g.DrawLine(arrow, PositionAlgorithmHelper.GetCentroid(areaSlice.Slices[0].AreaByPoints, 4), PositionAlgorithmHelper.GetCentroid(areaSlice.Slices[areaSlice.Slices.Length - 1].AreaByPoints, 4));
                arrow.Dispose();
            }
        }
        private void DrawBkgnd()
        {
            lock (GraphicLock)
            {
                Graphics g = _BGfx?.Graphics;
                g.Clear(this.BackColor);
                // Paths are drawn only while the stage indexes a pair and the test is not
                // complete, so after PASS the buffer stays blank.
                if ((_stage * 2) < this.Areas.Length && !_testComplete)
                {
                    DrawPath(this.Areas[_stage * 2], Color.Gray);
                    DrawPath(this.Areas[_stage * 2 + 1], Color.Gray);
                }
            }
        }

        /// <summary>
        /// Example: Width 1920, DwFrameWid 20, DwPathWid 100 and DwFingersIntW 50 give x0..x3 = 20,
        /// 120, 170, 270 and x4..x7 = 1650, 1750, 1800, 1900. The result is two bars one path wide,
        /// separated by the finger gap, at each edge.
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
        /// This builds the eight rectangle bars of SetRectangleArea, then the four diagonal bands
        /// of SetCrossArea at indices 8–11, giving six stages.
        /// </summary>
        private void SetRectangleAndCrossArea()
        {
            Int32 FullWidth = _x7 - _x0;
            Int32 FullHeight = _y7 - _y0;

            RectangleF r = new RectangleF(_x0, _y0, (_x7 - _x0), (_y1 - _y0));
            Areas[0] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal,this.SliceSizeOfBar);
            r = new RectangleF(_x0, _y2, (_x7 - _x0), (_y3 - _y2));
            Areas[1] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal,this.SliceSizeOfBar);
            r = new RectangleF(_x6, _y0, (_x7 - _x6), FullHeight);
            Areas[2] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical,this.SliceSizeOfBar * FullHeight / FullWidth);
            r = new RectangleF(_x4, _y0, (_x5 - _x4), FullHeight);
            Areas[3] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical, this.SliceSizeOfBar * FullHeight / FullWidth);
            r = new RectangleF(_x0, _y6, (_x7 - _x0), (_y7 - _y6));
            Areas[4] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal,this.SliceSizeOfBar);
            r = new RectangleF(_x0, _y4, (_x7 - _x0), (_y5 - _y4));
            Areas[5] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal, this.SliceSizeOfBar);
            r = new RectangleF(_x0, _y0, (_x1 - _x0), FullHeight);
            Areas[6] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical, this.SliceSizeOfBar * FullHeight / FullWidth);
            r = new RectangleF(_x2, _y0, (_x3 - _x2), FullHeight);
            Areas[7] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical, this.SliceSizeOfBar * FullHeight / FullWidth);

            // The corners (x1,y2), (x5,y6), (x4,y7) and (x0,y3) outline a band from near the
            // top-left to near the bottom-right. Areas[9] is the parallel band shifted toward the
            // top-right.
            PointF p1 = new PointF(_x1, _y2);//back slash centroid
            PointF p2 = new PointF(_x5, _y6);
            PointF p3 = new PointF(_x4, _y7);
            PointF p4 = new PointF(_x0, _y3);
            PointF[] pointArr = new PointF[4] { p1, p2, p3, p4 };
            // This is the integer hypotenuse of the horizontal and scaled vertical slice values.
            // Example: 40 and 22 give sqrt(1600 + 484) ≈ 45.65, truncated to 45.
            int LineWidth = (int)Math.Sqrt(Math.Pow(this.SliceSizeOfBar, 2) + Math.Pow((this.SliceSizeOfBar * FullHeight / FullWidth), 2));
            Areas[8] = new SlashWithSlices(pointArr, SlashWithSlices.SlashType.BackSlash, LineWidth);

            p1 = new PointF(_x3, _y0);     //back slash border
            p2 = new PointF(_x7, _y4);
            p3 = new PointF(_x6, _y5);
            p4 = new PointF(_x2, _y1);
            PointF[] pointArr2 = new PointF[4] { p1, p2, p3, p4 };

            Areas[9] = new SlashWithSlices(pointArr2, SlashWithSlices.SlashType.BackSlash, LineWidth);

            // Areas[10] and Areas[11] are the parallel pair along the other diagonal, running from
            // upper right to lower left.
            p1 = new PointF(_x6, _y2);//slash border
            p2 = new PointF(_x2, _y6);
            p3 = new PointF(_x3, _y7);
            p4 = new PointF(_x7, _y3);
            PointF[] pointArr3 = new PointF[4] { p1, p2, p3, p4 };
            Areas[10] = new SlashWithSlices(pointArr3, SlashWithSlices.SlashType.Slash, LineWidth);

            p1 = new PointF(_x4, _y0);//slash border
            p2 = new PointF(_x0, _y4);
            p3 = new PointF(_x1, _y5);
            p4 = new PointF(_x5, _y1);
            PointF[] pointArr4 = new PointF[4] { p1, p2, p3, p4 };
            Areas[11] = new SlashWithSlices(pointArr4, SlashWithSlices.SlashType.Slash, LineWidth);
        }

        /// <summary>
        /// These are the same four diagonal bands as indices 8–11 of SetRectangleAndCrossArea,
        /// placed here at 0–3. Stage 0 is the backslash pair and stage 1 the slash pair.
        /// </summary>
        private void SetCrossArea()
        {
            Int32 FullWidth = _x7 - _x0;
            Int32 FullHeight = _y7 - _y0;
            PointF p1 = new PointF(_x1, _y2);//back slash border
            PointF p2 = new PointF(_x5, _y6);
            PointF p3 = new PointF(_x4, _y7);
            PointF p4 = new PointF(_x0, _y3);
            PointF[] pointArr = new PointF[4] { p1, p2, p3, p4 };
            int LineWidth = (int)Math.Sqrt(Math.Pow(this.SliceSizeOfBar, 2) + Math.Pow((this.SliceSizeOfBar * FullHeight / FullWidth), 2));
            Areas[0] = new SlashWithSlices(pointArr, SlashWithSlices.SlashType.BackSlash, LineWidth);

            p1 = new PointF(_x3, _y0);     //back slash border
            p2 = new PointF(_x7, _y4);
            p3 = new PointF(_x6, _y5);
            p4 = new PointF(_x2, _y1);
            PointF[] pointArr2 = new PointF[4] { p1, p2, p3, p4 };
            Areas[1] = new SlashWithSlices(pointArr2, SlashWithSlices.SlashType.BackSlash, LineWidth);

            p1 = new PointF(_x6, _y2);//slash border
            p2 = new PointF(_x2, _y6);
            p3 = new PointF(_x3, _y7);
            p4 = new PointF(_x7, _y3);
            PointF[] pointArr3 = new PointF[4] { p1, p2, p3, p4 };
            Areas[2] = new SlashWithSlices(pointArr3, SlashWithSlices.SlashType.Slash, LineWidth);

            p1 = new PointF(_x4, _y0);//slash border
            p2 = new PointF(_x0, _y4);
            p3 = new PointF(_x1, _y5);
            p4 = new PointF(_x5, _y1);
            PointF[] pointArr4 = new PointF[4] { p1, p2, p3, p4 };
            Areas[3] = new SlashWithSlices(pointArr4, SlashWithSlices.SlashType.Slash, LineWidth);
        }

        /// <summary>
        /// Stage 0 is the two horizontal bars at the top (y0–y1 and y2–y3), stage 1 the two
        /// vertical bars at the right, stage 2 the two at the bottom, and stage 3 the two at the
        /// left.
        /// </summary>
        private void SetRectangleArea()
        {
            Int32 FullWidth = _x7 - _x0;
            Int32 FullHeight = _y7 - _y0;

            RectangleF r = new RectangleF(_x0, _y0, (_x7 - _x0), (_y1 - _y0));
            Areas[0] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal,this.SliceSizeOfBar);
            r = new RectangleF(_x0, _y2, (_x7 - _x0), (_y3 - _y2));
            Areas[1] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal,this.SliceSizeOfBar);
            r = new RectangleF(_x6, _y0, (_x7 - _x6), FullHeight);
            // Vertical bars pass SliceSizeOfBar scaled by FullHeight / FullWidth, multiplied
            // before dividing, in integer arithmetic. Example: 40 * 1040 / 1880 = 22.
            Areas[2] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical,this.SliceSizeOfBar*FullHeight/FullWidth);
            r = new RectangleF(_x4, _y0, (_x5 - _x4), FullHeight);
            Areas[3] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical, this.SliceSizeOfBar * FullHeight / FullWidth);
            r = new RectangleF(_x0, _y6, (_x7 - _x0), (_y7 - _y6));
            Areas[4] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal,this.SliceSizeOfBar);
            r = new RectangleF(_x0, _y4, (_x7 - _x0), (_y5 - _y4));
            Areas[5] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Horizontal, this.SliceSizeOfBar);
            r = new RectangleF(_x0, _y0, (_x1 - _x0), FullHeight);
            Areas[6] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical, this.SliceSizeOfBar * FullHeight / FullWidth);
            r = new RectangleF(_x2, _y0, (_x3 - _x2), FullHeight);
            Areas[7] = new RectangleWithSlices(r, RectangleWithSlices.BarDirection.Vertical, this.SliceSizeOfBar * FullHeight / FullWidth);
        }

        private void SetDrawArea()
        {
            // This fills the array allocated in Load. Each case here matches the array size Load
            // chose for the same PatternType.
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This creates timerCheck without setting its Interval, and it wires the form's Load,
        /// KeyPress and FormClosed handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerCheck = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerCheck
            // 
            this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);
            // 
            // FormDrawOneStageFillTwoDirs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(782, 496);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDrawOneStageFillTwoDirs";
            this.Text = "FormDrawFillBars";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDrawOneStageFillTwoBars_FormClosed);
            this.Load += new System.EventHandler(this.FormDrawOneStageFillTwoBars_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormDrawOneStageFillTwoBars_KeyPress);
            this.ResumeLayout(false);
        }
    }
}
