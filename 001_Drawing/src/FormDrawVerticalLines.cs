/*
 * Runs a full-screen, topmost multi-finger drawing test: the caller sets the public size, limit
 * and finger fields, shows the form, then reads the outcome from RetMsg after it closes. Load
 * scales the touchpad-unit sizes to screen pixels, lays out six vertical bars with a start area
 * above and an end area below each, registers for raw input and tries to open the device. WndProc
 * turns each WM_INPUT multi-touch packet into TouchReports, and DrawLine strokes every finger from
 * its position in the previous report while CheckReportPoint records the point in that finger's
 * LineHistory. When a report shows every slot lifted, JudgeResult asks each history to judge: a
 * failure spends a chance and clears the screen, and a full set of covered bars passes. A 333 ms
 * timer refreshes the countdown label and closes the form once time runs out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Drawing.SelsaTia;
using Drawing.Device;
using Drawing.WindowsUsb;

namespace Drawing
{
    /// <summary>
    /// 這個 Class 用在進行最大接觸點數的檢測
    /// </summary>
    public class FormDrawVerticalLines : Form
    {
        /// <summary>
        /// Restarted only by ClearDrawing with timerRestart true, so the countdown starts at Load
        /// and carries on across retries triggered by JudgeResult or the space key.
        /// </summary>
        private Stopwatch TimeStart = new Stopwatch();

        /// <summary>
        /// Default for Fingers; SetArea always builds exactly six bars and six start/end pairs.
        /// </summary>
        private const int TARGET_TEST_FINGERS = 6;

        /// <summary>
        /// Raw input message that WndProc handles once Load has registered the window for touch
        /// input.
        /// </summary>
        private const int WM_INPUT = 0x00FF;

        /// <summary>
        /// 測試幾根手指
        /// </summary>
        public int Fingers = TARGET_TEST_FINGERS;

        /// <summary>
        /// 輸入控制項
        /// </summary>
        public int FingerIntervalW;
        public int MiddleSpaceW;
        public int PathW;
        public int PathH;
        public int StartEndAreaH;
        /// <summary>
        /// TpWidth and TpHeight are the divisors in Load's pixel scaling, so they must be set to
        /// non-zero values before the form loads.
        /// </summary>
        public int TpWidth;
        public int TpHeight;

        /// <summary>
        /// 測試時間
        /// </summary>
        public int TimeLimit;

        /// <summary>
        /// 輸入控制項 FailLimit
        /// </summary>
        public int FailLimit;

        /// <summary>
        /// Pen width in pixels for every stroke DrawLine draws.
        /// </summary>
        public float PointSize;

        /// <summary>
        /// Result text read by the caller: "PASS", "FAIL", "FAIL (Time is up.)" or "FAIL (User
        /// Canceled)", with a fail-count suffix added on the timeout path; ClearDrawing resets it
        /// to empty.
        /// </summary>
        public string RetMsg = "";

        /// <summary>
        /// Filled through ref by TryOpenSolroviaDevice in Load; it may stay null, and it is handed
        /// as is to GetTouchReports.
        /// </summary>
        private SolroviaDevice _device;

        // 繪圖
        private Graphics _ThisGraphics;
        /// <summary>
        /// Bar edges from left to right: even-numbered values are left edges of the six bars,
        /// odd-numbered ones are their right edges.
        /// </summary>
        private int _x0, _x1, _x2, _x3, _x4, _x5, _x6, _x7, _x8, _x9, _x10, _x11;
        /// <summary>
        /// _y0 is the top of bars 1 and 4, _y1 the top of the other four (one start-area height
        /// lower), _y2 and _y3 the matching bottoms.
        /// </summary>
        private int _y0, _y1, _y2, _y3;
        /// <summary>
        /// Areas 0–5 are start areas and 6–11 end areas; index i and i + 6 belong to bar i.
        /// </summary>
        private Rectangle Area0, Area1, Area2, Area3, Area4, Area5, 
                          Area6, Area7, Area8, Area9, Area10, Area11;
        /// <summary>
        /// The inner path of each bar, filling the gap between its start and end area.
        /// </summary>
        private Rectangle Bar0, Bar1, Bar2, Bar3, Bar4, Bar5;

        private Color[] ColorId = new Color[]{Color.Blue, Color.Lime, Color.Cyan, Color.Black, Color.White};

        /// <summary>
        /// Remaining retries: set to FailLimit in Load and decremented in JudgeResult, so FailLimit
        /// - LeftChance is the fail count shown on the label.
        /// </summary>
        private int LeftChance = 0;
        private int ErrFlagAll = 0;
        private Point[] PntRaw1;
        private Point[] Pnt1;

        // 狀態控制
        private bool _closeForm = false;
        /// <summary>
        /// Set for the length of a tick; a tick that finds it set returns at once unless the form
        /// is closing.
        /// </summary>
        private bool _timerBusy = false;

        // 是否已經開啟視窗
        private bool _formLoad = false;

        private DeviceManager device_manager = new DeviceManager();

        private System.Windows.Forms.Label lblFillStatus;
        private System.Windows.Forms.Timer timerCheck;
        private System.ComponentModel.IContainer components;

        // 實驗用
        private int _intervalOfEachFingerW    = 0;
        /// <summary>
        /// Pixel equivalents of the public touchpad-unit sizes, computed once in Load;
        /// SetCoordinate and SetArea read only these.
        /// </summary>
        private int _middleSpaceW             = 0;
        private int _testPathW                = 0;
        private int _testPathH                = 0;
        private int _testStartEndAreaW        = 0;
        private int _testStartEndAreaH        = 0;
        /// <summary>
        /// One history per finger, indexed by touch id minus one; ClearDrawing replaces its
        /// contents on each retry.
        /// </summary>
        List<LineHistory> _pointsHistories;
        Rectangle[] _startAreas;
        Rectangle[] _endAreas;
        /// <summary>
        /// Last drawn report, supplying each finger's previous position so consecutive reports join
        /// into one stroke; null makes the next report draw dots.
        /// </summary>
        private TouchReport _preTouchReport;
        
        public FormDrawVerticalLines()
        {
            InitializeComponent();
            // 計時器暫停
            this.timerCheck.Enabled = false;
            this.Location     = new Point(0, 0);
            WindowState       = FormWindowState.Maximized;
            FormBorderStyle   = FormBorderStyle.None;
            this.ContextMenu = new ContextMenu();
            // Clear restarts the countdown, unlike the space key, which keeps it running.
            this.ContextMenu.MenuItems.Add("Clear", (object s, EventArgs e) => { ClearDrawing(true); });
            this.ContextMenu.MenuItems.Add("Exit", (object s, EventArgs e) => { ReturnMsg(); });
            this.lblFillStatus.Visible     = false;
            this.lblFillStatus.Text        = "";
            this.lblFillStatus.TextAlign   = ContentAlignment.MiddleCenter;
            _preTouchReport = null;
            TopMost = true;

        }

        /// <summary>
        /// Form 讀取完成後，才進行 Native Code 的接觸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormDrawVerticalLines_Load(object sender, EventArgs e)
        {
            // Draws straight to the screen for the form's lifetime and is released in FormClosed;
            // Paint repaints only the background, so strokes do not survive a repaint.
            _ThisGraphics = this.CreateGraphics();
            _ThisGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Needs the window handle, which exists by Load; without this WM_INPUT never arrives.
            TouchInput.RegisterTouchInput(this.Handle);
            device_manager.ScanDeviceControlList();
            SolroviaDevice.TryOpenSolroviaDevice(device_manager.DeviceInfoList, ref _device);
            if (_device != null) 
            {
                // Parsing runs only when a device was actually opened.
                _device.ParseHidLinkCollectionNodes();
            }

            LeftChance = FailLimit;

            // Each size is scaled by screen/touchpad ratio and rounded up, e.g. FingerIntervalW 10
            // with Width 1920 and TpWidth 100 gives 10 × 1920 / 100 = 192 pixels.
            _intervalOfEachFingerW = (int)Math.Ceiling(FingerIntervalW * (float)this.Width/TpWidth);
            _middleSpaceW          = (int)Math.Ceiling(MiddleSpaceW * (float)this.Width/TpWidth);
            _testPathW             = (int)Math.Ceiling(PathW * (float)this.Width/TpWidth);
            // The start and end areas share the bar width so they line up with their bars.
            _testStartEndAreaW     = _testPathW;
            _testStartEndAreaH     = (int)Math.Ceiling(StartEndAreaH * (float)this.Height/TpHeight);
            _testPathH             = (int)Math.Ceiling(PathH * (float)this.Height/TpHeight);

            // SetCoordinate must run before SetArea, which reads the coordinates, and both before
            // the histories below receive _startAreas and _endAreas.
            SetCoordinate();
            SetArea();

            // Centers the status label horizontally along the top edge.
            int x = (this.Width - lblFillStatus.Width) / 2;
            int y = 0;
            lblFillStatus.Location = new Point(x, y);
            lblFillStatus.Visible = true;

            // 設定每根手指所屬的歷程
            _pointsHistories        = new List<LineHistory>(Fingers);
            // Built here as well as in ClearDrawing because ClearDrawing does nothing when no
            // chances remain.
            for (int i = 0; i < Fingers; i++)
            {
                _pointsHistories.Add(new LineHistory());
                // All histories share the same two arrays rather than copies.
                _pointsHistories[i].StartAreas = _startAreas;
                _pointsHistories[i].EndAreas   = _endAreas;
                
            }

            // Paints the background and starts the stopwatch for the first attempt.
            ClearDrawing(true);

            // Set only after _ThisGraphics and the layout exist, so Paint never draws with unset
            // rectangles.
            _formLoad = true;
            // 計時器正式啟動(因為是 floatbar 關係，所以改成在 FormLoad 時啟動計時器)
            this.timerCheck.Enabled = true;
        }

        /// <summary>
        /// 接到 ESC 關閉
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormDraw_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Space clears the strokes but leaves the countdown running.
            if (e.KeyChar == ' ')
            {
                ClearDrawing(false);
            }
            // ESC (27) ends the test; with RetMsg still empty it reports a user cancel, while
            // after a timeout the timeout message is kept.
            if (e.KeyChar == (char)27)
            {
                ReturnMsg();
            }
        }


        /// <summary>
        /// FormClose 的時候，釋放 Graphics
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormDrawVerticalLines_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_ThisGraphics != null)
            {
                _ThisGraphics.Dispose();
            }
        }

        /// <summary>
        /// 定時更新剩餘時間與狀態
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerCheck_Tick(object sender, EventArgs e)
        {
            //計時器只有在非忙碌的時候才觸發動作
            if (!_closeForm && _timerBusy)
            {
                // Skips overlapping ticks; a closing tick still goes through so the form can end.
                return;
            }

            _timerBusy = true;

            // _closeForm is set by DisplayDrawStatus on timeout, so the form closes on the tick
            // after the one that showed "Time is up".
            if (_closeForm)
            {
                // Adds the count only when at least one attempt failed, e.g. FailLimit 3 and
                // LeftChance 1 give " (Fail Counts: 2)".
                if (FailLimit > LeftChance)
                {
                    RetMsg = RetMsg + " (Fail Counts: " + (FailLimit - LeftChance).ToString() + ")";
                }
                ReturnMsg();
            }
            else
            {
                DisplayDrawStatus();
            }



            _timerBusy = false;
        }


        /// <summary>
        /// 結束畫面，利用 RetMsg 傳遞 結束的結果
        /// </summary>
        private void ReturnMsg()
        {
            // Stopping the timer first keeps any further tick from running against a closing form.
            timerCheck.Enabled = false;
            // An empty result means no pass, fail or timeout was recorded, which is treated as a
            // cancel.
            if (RetMsg == "")
            {
                RetMsg = "FAIL (User Canceled)";
            }
            this.Close();
        }

        // 接收 WM_INPUT 
        protected override void WndProc(ref Message m)
        {
            // Filter out WM_UPDATEUISTATE
            if (m.Msg == 0x128) 
                return;

            if (m.Msg == WM_INPUT)
            {
                Win32Api.RawInputInfo rawinput = Win32Api.RawInputInfo.FromMessage(ref m);
                if (rawinput != null)
                {
                    // Only packets whose first byte is the multi-touch report ID are drawn; others
                    // go straight to the base handler.
                    if (rawinput.RawInputReport[0] == (byte)ReportId.MultiTouch)
                    {
                        SolroviaDevice applyinDevice = null;
                        // !! 重要問題 !!
                        // 在同時打開兩個 multitouch 測試時
                        // smallbar 和 largebar 是「同一個」device(同一個 path)
                        // 因此因為兩者會搶奪(先開者取得，後開者無法)，所以注意不要同時執行
                        applyinDevice = _device;
                        TouchReport[] touchReports = TouchInput.GetTouchReports(rawinput, applyinDevice);
                        if (touchReports != null)
                        {
                            foreach (TouchReport r in touchReports)
                            {
                                // A report held back until the rest of its frame comes is null.
                                if (r == null)
                                    continue;

                                // A report claiming more than six touches is dropped, and the
                                // previous report is forgotten so the next stroke does not join to
                                // stale positions.
                                if (r.NumTouches > 6)
                                {
                                    _preTouchReport = null;
                                    continue;
                                }

                                // Counts slots flagged Up; when every slot is up, all fingers have
                                // lifted and the attempt is judged.
                                int TipsOffCnt = 0;
                                DrawLine(r, ref TipsOffCnt);
                                // Stored before judging; JudgeResult clears it again so the next
                                // attempt starts fresh strokes.
                                _preTouchReport = r;

                                if (TipsOffCnt == r.MaxPoints)
                                {
                                    JudgeResult();
                                }
                            }
                        }
                    }
                }
            }
            // Every message, WM_INPUT included, still reaches the base handler.
            base.WndProc(ref m);
        }


        /// <summary>
        /// 畫面更換時才畫(焦點改變時)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormDrawVerticalLines_Paint(object sender, PaintEventArgs e)
        {
            if (_formLoad)
            {
                DrawBkgnd();
            }
        }

        private void DrawLine(TouchReport r, ref int tipOffCnt)
        {
            // Walks all MaxPoints slots, not just NumTouches, since lifted slots must be counted
            // for the judging check.
            for (int it = 0; it < r.MaxPoints; it++)
            {
                if (r.Points[it].flags == (uint)TouchFlags.Up)
                {
                    tipOffCnt++;
                    continue;
                }

                // CheckReportPoint uses id - 1 as the history index, so id 1 is the first finger's
                // history.
                int pointIndex = r.Points[it].id;
                if (pointIndex <= Fingers)
                {
                    // 現在點坐標
                    int currentCoordinateX = (int)(r.Points[it].Normalized.X * this.Width);
                    int currentCoordinateY = (int)(r.Points[it].Normalized.Y * this.Height);

                    // 以前的點坐標
                    int previousCoordinateX = currentCoordinateX;
                    int previousCoordinateY = currentCoordinateY;
                    if (_preTouchReport != null)
                    {
                        if (_preTouchReport.FindPointById(pointIndex) != null)
                        {
                            previousCoordinateX = (int)(_preTouchReport.FindPointById(pointIndex).Value.Normalized.X * this.Width);
                            previousCoordinateY = (int)(_preTouchReport.FindPointById(pointIndex).Value.Normalized.Y * this.Height); ;
                        }
                    }

                    // The color call is made for its side effect of recording the point in the
                    // finger's history.
                    Pen pen = new Pen(CheckReportPoint(currentCoordinateX, currentCoordinateY, pointIndex - 1), PointSize);
                    try
                    {
                        _ThisGraphics.DrawLine(pen, currentCoordinateX, currentCoordinateY, previousCoordinateX, previousCoordinateY);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Each pen is created per segment and always disposed, even if drawing
                        // throws.
                        pen.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 繪完之後進行的判斷動作 
        /// </summary>
        private void JudgeResult()
        {
            _preTouchReport = null;
            
            bool btemp = false;
            // One flag per bar, set by a history that judged OK for that bar.
            bool[] pointOk = new bool[Fingers];
            int notOKCnt;

            for (int i = 0; i < Fingers; i++)
            {
                pointOk[i] = false;
            }

            // Every history judges; a success marks its BarIndex, a failure marks the attempt as
            // failed.
            for (int i = 0; i < _pointsHistories.Count; i++)
            {
                if (!_pointsHistories[i].Judge())
                {
                    btemp = true;
                }
                else
                {
                    pointOk[_pointsHistories[i].BarIndex] = true; 
                }
            }

            if (btemp == true)
            {
                // With FailLimit 3, failures take LeftChance 3 → 2 → 1 → 0, and the check at the
                // end then reports FAIL.
                if (LeftChance >= 0)
                {
                    LeftChance--;
                }
                // Clears without restarting the stopwatch, so retries share the original time
                // limit.
                ClearDrawing(false);
            }

            
            // Pass needs all histories to judge OK with BarIndex values covering every slot; one
            // failed history already leaves a slot unmarked, and so do two fingers on the same
            // bar.
            notOKCnt = 0;
            foreach( bool p in pointOk )
            {
                if( !p ) 
                    notOKCnt++;
            }
            if( notOKCnt <= 0 )
            {
                // 走完六行測項才 PASS
                RetMsg = "PASS";
                this.ReturnMsg();
            }

            // Checked after every attempt, whether or not it passed.
            if (LeftChance <= 0)
            {
                RetMsg = "FAIL";
                this.ReturnMsg();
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
        /// Builds the label and the 333 ms timer and wires the Load, Paint, KeyPress and FormClosed
        /// handlers; the constructor then overrides position, window state and border.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblFillStatus = new System.Windows.Forms.Label();
            this.timerCheck = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblFillStatus
            // 
            this.lblFillStatus.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblFillStatus.ForeColor = System.Drawing.Color.Yellow;
            this.lblFillStatus.Location = new System.Drawing.Point(0, 0);
            this.lblFillStatus.Name = "lblFillStatus";
            this.lblFillStatus.Size = new System.Drawing.Size(330, 65);
            this.lblFillStatus.TabIndex = 1;
            this.lblFillStatus.Text = "Text";
            this.lblFillStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerCheck
            // 
            this.timerCheck.Interval = 333;
            this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);
            // 
            // FormDrawVerticalLines
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(782, 496);
            this.Controls.Add(this.lblFillStatus);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDrawVerticalLines";
            this.Text = "FormDrawVerticalLines";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDrawVerticalLines_FormClosed);
            this.Load += new System.EventHandler(this.FormDrawVerticalLines_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormDrawVerticalLines_Paint);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormDraw_KeyPress);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Whole seconds left, truncated: TimeLimit 60 with 12,500 ms elapsed gives 60 - 12 = 48.
        /// </summary>
        private void DisplayDrawStatus()
        {
            //剩餘時間 = 限制時間 - (現在時間 - 開始時間)
            long nLeftTimeInSecond = TimeLimit - TimeStart.ElapsedMilliseconds / 1000;
            // Clamped so the label never shows a negative count and the timeout branch runs.
            if (nLeftTimeInSecond < 0) nLeftTimeInSecond = 0;

            string strText = "";
            //時間是不是已經用完了
            if (nLeftTimeInSecond == 0)
            {
                lblFillStatus.ForeColor = Color.White;
                lblFillStatus.BackColor = Color.DarkRed;
                RetMsg = "FAIL (Time is up.)";
                strText = "Time is up !! Press [ESC] key to exit.\r\n";
                // The next tick sees this and closes the form with RetMsg as set here.
                _closeForm = true;
            }

            // Fail count is FailLimit minus remaining chances, e.g. 0 until the first failed
            // attempt.
            string strInfo = strText +  "Drawing Test:  Time Left : " + nLeftTimeInSecond.ToString() + " sec"
                + "\r\n(Fail Counts: " + (FailLimit - LeftChance).ToString() + ")";

            lblFillStatus.Text = strInfo;
        }


        /// <summary>
        /// 清空畫面，同時改成初始狀態
        /// </summary>
        private void ClearDrawing(bool timerRestart = true)
        {
            //每次清空以後，計時繼續
            if (LeftChance > 0 && (!RetMsg.Contains("Time is up")))
            {
                // Runs only while chances remain and the timeout text is not in RetMsg; otherwise
                // the screen and histories stay as they are.
                _pointsHistories.Clear();
                for (int i = 0; i < Fingers; i++)
                {
                    _pointsHistories.Add(new LineHistory());
                    _pointsHistories[i].StartAreas = _startAreas;
                    _pointsHistories[i].EndAreas = _endAreas;
                }

                lblFillStatus.Text = "";
                lblFillStatus.ForeColor = Color.Yellow;
                lblFillStatus.BackColor = Color.Black;

                PntRaw1 = new Point[Fingers];
                Pnt1 = new Point[Fingers];
                // Clearing the result means a later cancel is reported as "User Canceled".
                RetMsg = "";
                // Refresh erases the strokes by repainting the black background, then the bars and
                // areas are drawn again.
                this.Refresh();
                DrawBkgnd();

                if (timerRestart)
                {
                    //剩餘時間 = 限制時間
                    TimeStart.Restart();
                }
            }
        }

        /// <summary>
        /// 繪圖前先畫背景
        /// </summary>
        private void DrawBkgnd()
        {
            // Areas are drawn after the bars so they sit on top in their own color.
            DrawVerticalBars(Color.Gray);
            DrawStartEndArea(Color.SaddleBrown);
        }


        private void SetCoordinate()
        {
            // Lays bars out symmetrically about the center: Width 1920, middle 100, path 80,
            // interval 60 give left edges 550, 690, 830, 1010, 1150, 1290.
            int centerPositionX = this.Width / 2;
            _x5 = centerPositionX - _middleSpaceW / 2;
            _x4 = _x5 - _testPathW;
            _x3 = _x4 - _intervalOfEachFingerW;
            _x2 = _x3 - _testPathW;
            _x1 = _x2 - _intervalOfEachFingerW;
            _x0 = _x1 - _testPathW;
            _x6 = centerPositionX + _middleSpaceW / 2;
            _x7 = _x6 + _testPathW;
            _x8 = _x7 + _intervalOfEachFingerW;
            _x9 = _x8 + _testPathW;
            _x10 = _x9 + _intervalOfEachFingerW;
            _x11 = _x10 + _testPathW;

            // Bars start one sixth of the way down; _y2 and _y3 are one path height below _y0 and
            // _y1.
            _y0 = this.Height / 6;
            _y1 = _y0 + _testStartEndAreaH;
            _y2 = _y0 + _testPathH;
            _y3 = _y1 + _testPathH;
        }

        private void SetArea()
        {


            // 上 path
            Area0 = new Rectangle(_x0, _y1, _testStartEndAreaW, _testStartEndAreaH);
            // Start areas of bars 1 and 4 sit at _y0, the others one area height lower at _y1, so
            // the bars are staggered.
            Area1 = new Rectangle(_x2, _y0, _testStartEndAreaW, _testStartEndAreaH);
            Area2 = new Rectangle(_x4, _y1, _testStartEndAreaW, _testStartEndAreaH);
            Area3 = new Rectangle(_x6, _y1, _testStartEndAreaW, _testStartEndAreaH);
            Area4 = new Rectangle(_x8, _y0, _testStartEndAreaW, _testStartEndAreaH);
            Area5 = new Rectangle(_x10, _y1, _testStartEndAreaW, _testStartEndAreaH);
            // Order matters: start area i belongs to bar i and to end area i in _endAreas.
            _startAreas = new [] { Area0, Area1, Area2, Area3, Area4, Area5 };

            // 下 path
            // Rectangle.Top 就是 Y 的左上位置
            Area6 = new Rectangle(_x0, _y3 - _testStartEndAreaH, _testStartEndAreaW, _testStartEndAreaH);
            // End areas end at the bar's bottom (_y2 for the raised bars, _y3 for the others), so
            // their top is that bottom minus the area height.
            Area7 = new Rectangle(_x2, _y2 - _testStartEndAreaH, _testStartEndAreaW, _testStartEndAreaH);
            Area8 = new Rectangle(_x4, _y3 - _testStartEndAreaH, _testStartEndAreaW, _testStartEndAreaH);
            Area9 = new Rectangle(_x6, _y3 - _testStartEndAreaH, _testStartEndAreaW, _testStartEndAreaH);
            Area10 = new Rectangle(_x8, _y2 - _testStartEndAreaH, _testStartEndAreaW, _testStartEndAreaH);
            Area11 = new Rectangle(_x10, _y3 - _testStartEndAreaH, _testStartEndAreaW, _testStartEndAreaH);
            _endAreas = new [] { Area6, Area7, Area8, Area9, Area10, Area11 };

            // 測試 Bar
            Bar0 = new Rectangle(_x0, _y1 + _testStartEndAreaH, _testPathW, _testPathH - (_testStartEndAreaH * 2));
            // Each bar fills exactly the gap between its areas: with path height 600 and area
            // height 60 it starts 60 below the top and is 480 tall.
            Bar1 = new Rectangle(_x2, _y0 + _testStartEndAreaH, _testPathW, _testPathH - (_testStartEndAreaH * 2));
            Bar2 = new Rectangle(_x4, _y1 + _testStartEndAreaH, _testPathW, _testPathH - (_testStartEndAreaH * 2));
            Bar3 = new Rectangle(_x6, _y1 + _testStartEndAreaH, _testPathW, _testPathH - (_testStartEndAreaH * 2));
            Bar4 = new Rectangle(_x8, _y0 + _testStartEndAreaH, _testPathW, _testPathH - (_testStartEndAreaH * 2));
            Bar5 = new Rectangle(_x10, _y1 + _testStartEndAreaH, _testPathW, _testPathH - (_testStartEndAreaH * 2));
        }


        private void DrawVerticalBars(Color color)
        {
            // Filled in one call with a single brush that is disposed afterwards.
            Rectangle[] rects = new Rectangle[] { Bar0, Bar1, Bar2, Bar3, Bar4, Bar5 };
            using (var aSolidBrush = new SolidBrush(color))
            {
                _ThisGraphics.FillRectangles(aSolidBrush, rects);
            }
        }

        private void DrawStartEndArea(Color color)
        {
            Rectangle[] rects = new Rectangle[] { Area0, Area1, Area2, Area3, Area4, 
                                                  Area5, Area6, Area7, Area8, Area9,
                                                  Area10, Area11
            };
            using (var aSolidBrush = new SolidBrush(color))
            {
                _ThisGraphics.FillRectangles(aSolidBrush, rects);
            }
        }

        /// <summary>
        /// Appends the point to the finger's history; a point arriving after that history's TipOff
        /// is set marks the line broken.
        /// </summary>
        private Color CheckReportPoint(int x, int y, int idx)
        {
            _pointsHistories[idx].PointsHistories.Add(new Point(x, y));
            if (_pointsHistories[idx].TipOff)
            {
                _pointsHistories[idx].LineBroken = true;
            }
            // The stroke color is always cyan whatever the history state.
            return Color.Cyan;
        }
    }
}
