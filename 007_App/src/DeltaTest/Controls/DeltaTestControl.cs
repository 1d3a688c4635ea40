/*
 * A Windows Forms user control for one set of delta-test settings. It shows a box captioned "Delta
 * Test" beside a two-row grid of numeric Indicator boxes: a frame count, three delta Min/Max
 * pairs, two threshold triples and a min-count triple. Each public int property reads or writes
 * one box directly, so the values live only in the child controls. When the text of any delta Min
 * or Max box changes, MinMaxTextChanged re-reads that pair from the grid. It marks both boxes
 * unless Min is strictly below Max.
 */
namespace DeltaTest.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    public class DeltaTestControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null; //required by designer
        /// <summary>
        /// MinMaxTextChanged searches this grid and pairs boxes by the Name strings set in
        /// InitializeComponent, not by field names. Each Min/Max box must therefore stay a direct
        /// child here, with a name that differs from its partner's only in a Min or Max ending.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel noiseTestLayout = null;
        private System.Windows.Forms.Label framesLabel = null;
        private global::Firmware.Indicator framesBox = null;
        private System.Windows.Forms.Label th1Label = null;
        private global::Firmware.Indicator th1LeftEdgeBox = null;
        private global::Firmware.Indicator th1InnerBox = null;
        private global::Firmware.Indicator th1RightEdgeBox = null;
        private System.Windows.Forms.Label th2Label = null;
        private global::Firmware.Indicator th2LeftEdgeBox = null;
        private global::Firmware.Indicator th2InnerBox = null;
        private global::Firmware.Indicator th2RightEdgeBox = null;
        private System.Windows.Forms.Label minCountLabel = null;
        private global::Firmware.Indicator leftEdgeMinCountBox = null;
        private global::Firmware.Indicator innerMinCountBox = null;
        private global::Firmware.Indicator rightEdgeMinCountBox = null;
        private System.Windows.Forms.Label deltaLfLabel = null;
        private global::Firmware.Indicator deltaLfMinBox = null;
        private global::Firmware.Indicator deltaLfMaxBox = null;
        private System.Windows.Forms.Label deltaInLabel = null;
        private global::Firmware.Indicator deltaInMinBox = null;
        private global::Firmware.Indicator deltaInMaxBox = null;
        private System.Windows.Forms.Label deltaRtLabel = null;
        private global::Firmware.Indicator deltaRtMinBox = null;
        private global::Firmware.Indicator deltaRtMaxBox = null;
        /// <summary>
        /// Shows the error icon and message on a Min/Max box. It is built on components, so Dispose
        /// frees it.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider = null;
        private System.Windows.Forms.TableLayoutPanel mainLayout = null;
        private global::Configuration.CaptionedTextBox deltaTestCheck = null;

        public DeltaTestControl()//class constructor
        {
            this.InitializeComponent(); // required by designer
            // The handlers are attached only after InitializeComponent has filled the fields. The
            // Text and ShowValue calls made there therefore run no check, and the starting values
            // are not checked until one of them changes.
            this.deltaLfMinBox.TextChanged += new System.EventHandler(this.MinMaxTextChanged);
            this.deltaLfMaxBox.TextChanged += new System.EventHandler(this.MinMaxTextChanged);
            this.deltaInMinBox.TextChanged += new System.EventHandler(this.MinMaxTextChanged);
            this.deltaInMaxBox.TextChanged += new System.EventHandler(this.MinMaxTextChanged);
            this.deltaRtMinBox.TextChanged += new System.EventHandler(this.MinMaxTextChanged);
            this.deltaRtMaxBox.TextChanged += new System.EventHandler(this.MinMaxTextChanged);
        }

        /// <summary>
        /// Every int property from here down is a pass-through. The getter casts the box's
        /// GetValue() result to int, the setter hands the value to ShowValue, and no field in this
        /// class keeps a copy.
        /// </summary>
        public int Frames
        {
            get { return (int)this.framesBox.GetValue(); }
            set { this.framesBox.ShowValue(value); }
        }

        public int DeltaLfMax
        {
            get { return (int)this.deltaLfMaxBox.GetValue(); }
            set { this.deltaLfMaxBox.ShowValue(value); }
        }

        public int DeltaLfMin
        {
            get { return (int)this.deltaLfMinBox.GetValue(); }
            set { this.deltaLfMinBox.ShowValue(value); }
        }

        public int DeltaInMax
        {
            get { return (int)this.deltaInMaxBox.GetValue(); }
            set { this.deltaInMaxBox.ShowValue(value); }
        }

        public int DeltaInMin
        {
            get { return (int)this.deltaInMinBox.GetValue(); }
            set { this.deltaInMinBox.ShowValue(value); }
        }

        public int DeltaRtMax
        {
            get { return (int)this.deltaRtMaxBox.GetValue(); }
            set { this.deltaRtMaxBox.ShowValue(value); }
        }

        public int DeltaRtMin
        {
            get { return (int)this.deltaRtMinBox.GetValue(); }
            set { this.deltaRtMinBox.ShowValue(value); }
        }

        public int Th1LeftEdge
        {
            get { return (int)this.th1LeftEdgeBox.GetValue(); }
            set { this.th1LeftEdgeBox.ShowValue(value); }
        }

        public int Th1Inner
        {
            get { return (int)this.th1InnerBox.GetValue(); }
            set { this.th1InnerBox.ShowValue(value); }
        }

        public int Th1RightEdge
        {
            get { return (int)this.th1RightEdgeBox.GetValue(); }
            set { this.th1RightEdgeBox.ShowValue(value); }
        }

        public int Th2LeftEdge
        {
            get { return (int)this.th2LeftEdgeBox.GetValue(); }
            set { this.th2LeftEdgeBox.ShowValue(value); }
        }

        public int Th2Inner
        {
            get { return (int)this.th2InnerBox.GetValue(); }
            set { this.th2InnerBox.ShowValue(value); }
        }

        public int Th2RightEdge
        {
            get { return (int)this.th2RightEdgeBox.GetValue(); }
            set { this.th2RightEdgeBox.ShowValue(value); }
        }

        public int LeftEdgeMinCount
        {
            get { return (int)this.leftEdgeMinCountBox.GetValue(); }
            set { this.leftEdgeMinCountBox.ShowValue(value); }
        }

        public int InnerMinCount
        {
            get { return (int)this.innerMinCountBox.GetValue(); }
            set { this.innerMinCountBox.ShowValue(value); }
        }

        public int RightEdgeMinCount
        {
            get { return (int)this.rightEdgeMinCountBox.GetValue(); }
            set { this.rightEdgeMinCountBox.ShowValue(value); }
        }

        /// <summary>
        /// Checks the Min/Max pair that holds the changed box; the sender must cast to TextBox. The
        /// sender's Name loses every "Max" or "Min" to give the pair prefix, so "ntbNseDeltaLfMax"
        /// becomes "ntbNseDeltaLf". Each grid control whose name starts with that prefix is then
        /// parsed with Convert.ToInt64, by its Min or Max ending.
        /// </summary>
        private void MinMaxTextChanged(object sender, System.EventArgs e)
        {
            string prefix = ((TextBox)sender).Name;

            if (prefix.EndsWith("Max"))
            {
                prefix = prefix.Replace("Max", "");
            }
            else
            {
                prefix = prefix.Replace("Min", "");
            }

            // These start values make min not less than max. If a Min or Max box is not found, or
            // its text fails to parse, the comparison below fails and the pair is marked.
            long minValue = 1, maxValue = -1;
            // Text that does not parse as a whole number stops the scan and puts both values back
            // to their start values, so the pair is marked.
            try
            {
                foreach (Control control in this.noiseTestLayout.Controls)
                {
                    if (control.Name.StartsWith(prefix))
                    {
                        if (control.Name.EndsWith("Min"))
                        {
                            minValue = Convert.ToInt64(control.Text);
                        }
                        if (control.Name.EndsWith("Max"))
                        {
                            maxValue = Convert.ToInt64(control.Text);
                        }
                    }
                }
            }
            catch { minValue = 1; maxValue = -1; }

            // The test is strict. Min -60 with max 60 clears both boxes, but 50 with 50 marks
            // both, and so does min 70 with max 60. Clearing sets an empty error string and
            // restores the inherited back color; marking sets the message and a pink background.
            foreach (Control control in this.noiseTestLayout.Controls)
            {
                if (minValue < maxValue)
                {
                    if (control.Name.StartsWith(prefix))
                    {
                        this.errorProvider.SetError(control, "");
                        control.ResetBackColor();
                    }
                }
                else
                {
                    if (control.Name.StartsWith(prefix))
                    {
                        this.errorProvider.SetError(control, "Please check Min and Max value !");
                        control.BackColor = System.Drawing.Color.Pink;
                    }
                }
            }
        }

        /// <summary>
        /// Reads and sets the check state through the captioned box's GetChecked and SetChecked.
        /// </summary>
        public bool DeltaTestChecked
        {
            get { return this.deltaTestCheck.GetChecked(); }
            set { this.deltaTestCheck.SetChecked(value); }
        }

        /// <summary>
        /// Hands out the captioned box itself so callers can work with it directly. The private
        /// setter ignores any value.
        /// </summary>
        public global::Configuration.CaptionedTextBox DeltaTestItem
        {
            get { return this.deltaTestCheck; }
            private set { }
        }

        /// <summary>
        /// components owns errorProvider, so disposing it releases that provider; base.Dispose then
        /// handles the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null) this.components.Dispose(); base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree between SuspendLayout and ResumeLayout. Row 0 of the 13-column
        /// grid holds Frames (1 to 4096, default 128) and the DeltaLf, DeltaIn and DeltaRt pairs.
        /// In each pair, Min runs -2047 to 2047 and Max 1 to 4095, with defaults -60/60, -50/50 and
        /// -60/60. Row 1 holds the TH1, TH2 and MinCnt triples (1 to 4095, default 40). Every box
        /// takes decimal input with range checking and is set to display hexadecimal in X4 format.
        /// mainLayout places the grid to the right of the 120-pixel-wide check box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.noiseTestLayout = new System.Windows.Forms.TableLayoutPanel();
            this.framesLabel = new System.Windows.Forms.Label();
            this.framesBox = new global::Firmware.Indicator();
            this.th1Label = new System.Windows.Forms.Label();
            this.th1LeftEdgeBox = new global::Firmware.Indicator();
            this.th1InnerBox = new global::Firmware.Indicator();
            this.th1RightEdgeBox = new global::Firmware.Indicator();
            this.th2Label = new System.Windows.Forms.Label();
            this.th2LeftEdgeBox = new global::Firmware.Indicator();
            this.th2InnerBox = new global::Firmware.Indicator();
            this.th2RightEdgeBox = new global::Firmware.Indicator();
            this.minCountLabel = new System.Windows.Forms.Label();
            this.leftEdgeMinCountBox = new global::Firmware.Indicator();
            this.innerMinCountBox = new global::Firmware.Indicator();
            this.rightEdgeMinCountBox = new global::Firmware.Indicator();
            this.deltaLfLabel = new System.Windows.Forms.Label();
            this.deltaLfMinBox = new global::Firmware.Indicator();
            this.deltaLfMaxBox = new global::Firmware.Indicator();
            this.deltaInLabel = new System.Windows.Forms.Label();
            this.deltaInMinBox = new global::Firmware.Indicator();
            this.deltaInMaxBox = new global::Firmware.Indicator();
            this.deltaRtLabel = new System.Windows.Forms.Label();
            this.deltaRtMinBox = new global::Firmware.Indicator();
            this.deltaRtMaxBox = new global::Firmware.Indicator();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.deltaTestCheck = new global::Configuration.CaptionedTextBox();
            this.noiseTestLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();

            this.noiseTestLayout.AutoSize = true;
            this.noiseTestLayout.ColumnCount = 13;
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.noiseTestLayout.Controls.Add(this.framesLabel, 0, 0);
            this.noiseTestLayout.Controls.Add(this.framesBox, 1, 0);
            this.noiseTestLayout.Controls.Add(this.th1Label, 0, 1);
            this.noiseTestLayout.Controls.Add(this.th1LeftEdgeBox, 1, 1);
            this.noiseTestLayout.Controls.Add(this.th1InnerBox, 2, 1);
            this.noiseTestLayout.Controls.Add(this.th1RightEdgeBox, 3, 1);
            this.noiseTestLayout.Controls.Add(this.th2Label, 4, 1);
            this.noiseTestLayout.Controls.Add(this.th2LeftEdgeBox, 5, 1);
            this.noiseTestLayout.Controls.Add(this.th2InnerBox, 6, 1);
            this.noiseTestLayout.Controls.Add(this.th2RightEdgeBox, 7, 1);
            this.noiseTestLayout.Controls.Add(this.minCountLabel, 8, 1);
            this.noiseTestLayout.Controls.Add(this.leftEdgeMinCountBox, 9, 1);
            this.noiseTestLayout.Controls.Add(this.innerMinCountBox, 10, 1);
            this.noiseTestLayout.Controls.Add(this.rightEdgeMinCountBox, 11, 1);
            this.noiseTestLayout.Controls.Add(this.deltaLfLabel, 2, 0);
            this.noiseTestLayout.Controls.Add(this.deltaLfMinBox, 3, 0);
            this.noiseTestLayout.Controls.Add(this.deltaLfMaxBox, 4, 0);
            this.noiseTestLayout.Controls.Add(this.deltaInLabel, 5, 0);
            this.noiseTestLayout.Controls.Add(this.deltaInMinBox, 6, 0);
            this.noiseTestLayout.Controls.Add(this.deltaInMaxBox, 7, 0);
            this.noiseTestLayout.Controls.Add(this.deltaRtLabel, 8, 0);
            this.noiseTestLayout.Controls.Add(this.deltaRtMinBox, 9, 0);
            this.noiseTestLayout.Controls.Add(this.deltaRtMaxBox, 10, 0);
            this.noiseTestLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.noiseTestLayout.Location = new System.Drawing.Point(120, 0);
            this.noiseTestLayout.Margin = new System.Windows.Forms.Padding(0);
            this.noiseTestLayout.Name = "tlpNoiseTst";
            this.noiseTestLayout.RowCount = 2;
            this.noiseTestLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.noiseTestLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.noiseTestLayout.Size = new System.Drawing.Size(568, 81);
            this.noiseTestLayout.TabIndex = 51;
            // 
            // lbNseFrames
            // 
            this.framesLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.framesLabel.AutoSize = true;
            this.framesLabel.Location = new System.Drawing.Point(2, 14);
            this.framesLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.framesLabel.Name = "lbNseFrames";
            this.framesLabel.Size = new System.Drawing.Size(38, 12);
            this.framesLabel.TabIndex = 10;
            this.framesLabel.Text = "Frames";
            // 
            // ntbNseFrames
            // 
            this.framesBox.Maximum = 4096;
            this.framesBox.Minimum = 1;
            this.framesBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.framesBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.framesBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.framesBox.SetFormat("X4");
            this.framesBox.SetRangeCheck(true);
            this.framesBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.framesBox.SetAutoFormat(true);
            this.framesBox.Location = new System.Drawing.Point(71, 9);
            this.framesBox.Margin = new System.Windows.Forms.Padding(2);
            this.framesBox.Name = "ntbNseFrames";
            this.framesBox.Size = new System.Drawing.Size(33, 21);
            this.framesBox.TabIndex = 12;
            this.framesBox.TabStop = false;
            this.framesBox.Tag = "XC";
            this.framesBox.Text = "128";
            this.framesBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.framesBox.ShowValue(128);
            // 
            // lbNseTH1
            // 
            this.th1Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th1Label.AutoSize = true;
            this.th1Label.Location = new System.Drawing.Point(2, 54);
            this.th1Label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.th1Label.Name = "lbNseTH1";
            this.th1Label.Size = new System.Drawing.Size(65, 12);
            this.th1Label.TabIndex = 10;
            this.th1Label.Text = "TH1(L/In/R)";
            // 
            // ntbNseLEdgeTh1
            // 
            this.th1LeftEdgeBox.Maximum = 4095;
            this.th1LeftEdgeBox.Minimum = 1;
            this.th1LeftEdgeBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th1LeftEdgeBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.th1LeftEdgeBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.th1LeftEdgeBox.SetFormat("X4");
            this.th1LeftEdgeBox.SetRangeCheck(true);
            this.th1LeftEdgeBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.th1LeftEdgeBox.SetAutoFormat(true);
            this.th1LeftEdgeBox.Location = new System.Drawing.Point(71, 50);
            this.th1LeftEdgeBox.Margin = new System.Windows.Forms.Padding(2);
            this.th1LeftEdgeBox.Name = "ntbNseLEdgeTh1";
            this.th1LeftEdgeBox.Size = new System.Drawing.Size(33, 21);
            this.th1LeftEdgeBox.TabIndex = 12;
            this.th1LeftEdgeBox.TabStop = false;
            this.th1LeftEdgeBox.Tag = "XC";
            this.th1LeftEdgeBox.Text = "40";
            this.th1LeftEdgeBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.th1LeftEdgeBox.ShowValue(40);
            // 
            // ntbNseInnerTh1
            // 
            this.th1InnerBox.Maximum = 4095;
            this.th1InnerBox.Minimum = 1;
            this.th1InnerBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th1InnerBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.th1InnerBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.th1InnerBox.SetFormat("X4");
            this.th1InnerBox.SetRangeCheck(true);
            this.th1InnerBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.th1InnerBox.SetAutoFormat(true);
            this.th1InnerBox.Location = new System.Drawing.Point(108, 50);
            this.th1InnerBox.Margin = new System.Windows.Forms.Padding(2);
            this.th1InnerBox.Name = "ntbNseInnerTh1";
            this.th1InnerBox.Size = new System.Drawing.Size(33, 21);
            this.th1InnerBox.TabIndex = 12;
            this.th1InnerBox.TabStop = false;
            this.th1InnerBox.Tag = "XC";
            this.th1InnerBox.Text = "40";
            this.th1InnerBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.th1InnerBox.ShowValue(40);
            // 
            // ntbNseREdgeTh1
            // 
            this.th1RightEdgeBox.Maximum = 4095;
            this.th1RightEdgeBox.Minimum = 1;
            this.th1RightEdgeBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th1RightEdgeBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.th1RightEdgeBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.th1RightEdgeBox.SetFormat("X4");
            this.th1RightEdgeBox.SetRangeCheck(true);
            this.th1RightEdgeBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.th1RightEdgeBox.SetAutoFormat(true);
            this.th1RightEdgeBox.Location = new System.Drawing.Point(152, 50);
            this.th1RightEdgeBox.Margin = new System.Windows.Forms.Padding(2);
            this.th1RightEdgeBox.Name = "ntbNseREdgeTh1";
            this.th1RightEdgeBox.Size = new System.Drawing.Size(33, 21);
            this.th1RightEdgeBox.TabIndex = 12;
            this.th1RightEdgeBox.TabStop = false;
            this.th1RightEdgeBox.Tag = "XC";
            this.th1RightEdgeBox.Text = "40";
            this.th1RightEdgeBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.th1RightEdgeBox.ShowValue(40);
            // 
            // lbNseTH2
            // 
            this.th2Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th2Label.AutoSize = true;
            this.th2Label.Location = new System.Drawing.Point(189, 54);
            this.th2Label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.th2Label.Name = "lbNseTH2";
            this.th2Label.Size = new System.Drawing.Size(65, 12);
            this.th2Label.TabIndex = 10;
            this.th2Label.Text = "TH2(L/In/R)";
            // 
            // ntbNseLEdgeTh2
            // 
            this.th2LeftEdgeBox.Maximum = 4095;
            this.th2LeftEdgeBox.Minimum = 1;
            this.th2LeftEdgeBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th2LeftEdgeBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.th2LeftEdgeBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.th2LeftEdgeBox.SetFormat("X4");
            this.th2LeftEdgeBox.SetRangeCheck(true);
            this.th2LeftEdgeBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.th2LeftEdgeBox.SetAutoFormat(true);
            this.th2LeftEdgeBox.Location = new System.Drawing.Point(258, 50);
            this.th2LeftEdgeBox.Margin = new System.Windows.Forms.Padding(2);
            this.th2LeftEdgeBox.Name = "ntbNseLEdgeTh2";
            this.th2LeftEdgeBox.Size = new System.Drawing.Size(33, 21);
            this.th2LeftEdgeBox.TabIndex = 12;
            this.th2LeftEdgeBox.TabStop = false;
            this.th2LeftEdgeBox.Tag = "XC";
            this.th2LeftEdgeBox.Text = "40";
            this.th2LeftEdgeBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.th2LeftEdgeBox.ShowValue(40);
            // 
            // ntbNseInnerTh2
            // 
            this.th2InnerBox.Maximum = 4095;
            this.th2InnerBox.Minimum = 1;
            this.th2InnerBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th2InnerBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.th2InnerBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.th2InnerBox.SetFormat("X4");
            this.th2InnerBox.SetRangeCheck(true);
            this.th2InnerBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.th2InnerBox.SetAutoFormat(true);
            this.th2InnerBox.Location = new System.Drawing.Point(301, 50);
            this.th2InnerBox.Margin = new System.Windows.Forms.Padding(2);
            this.th2InnerBox.Name = "ntbNseInnerTh2";
            this.th2InnerBox.Size = new System.Drawing.Size(33, 21);
            this.th2InnerBox.TabIndex = 12;
            this.th2InnerBox.TabStop = false;
            this.th2InnerBox.Tag = "XC";
            this.th2InnerBox.Text = "40";
            this.th2InnerBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.th2InnerBox.ShowValue(40);
            // 
            // ntbNseREdgeTh2
            // 
            this.th2RightEdgeBox.Maximum = 4095;
            this.th2RightEdgeBox.Minimum = 1;
            this.th2RightEdgeBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.th2RightEdgeBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.th2RightEdgeBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.th2RightEdgeBox.SetFormat("X4");
            this.th2RightEdgeBox.SetRangeCheck(true);
            this.th2RightEdgeBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.th2RightEdgeBox.SetAutoFormat(true);
            this.th2RightEdgeBox.Location = new System.Drawing.Point(338, 50);
            this.th2RightEdgeBox.Margin = new System.Windows.Forms.Padding(2);
            this.th2RightEdgeBox.Name = "ntbNseREdgeTh2";
            this.th2RightEdgeBox.Size = new System.Drawing.Size(33, 21);
            this.th2RightEdgeBox.TabIndex = 12;
            this.th2RightEdgeBox.TabStop = false;
            this.th2RightEdgeBox.Tag = "XC";
            this.th2RightEdgeBox.Text = "40";
            this.th2RightEdgeBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.th2RightEdgeBox.ShowValue(40);
            // 
            // lbNseMinCnt
            // 
            this.minCountLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.minCountLabel.AutoSize = true;
            this.minCountLabel.Location = new System.Drawing.Point(375, 54);
            this.minCountLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.minCountLabel.Name = "lbNseMinCnt";
            this.minCountLabel.Size = new System.Drawing.Size(80, 12);
            this.minCountLabel.TabIndex = 10;
            this.minCountLabel.Text = "MinCnt(L/In/R)";
            // 
            // ntbNseLEdgeMinCount
            // 
            this.leftEdgeMinCountBox.Maximum = 4095;
            this.leftEdgeMinCountBox.Minimum = 1;
            this.leftEdgeMinCountBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftEdgeMinCountBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.leftEdgeMinCountBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.leftEdgeMinCountBox.SetFormat("X4");
            this.leftEdgeMinCountBox.SetRangeCheck(true);
            this.leftEdgeMinCountBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.leftEdgeMinCountBox.SetAutoFormat(true);
            this.leftEdgeMinCountBox.Location = new System.Drawing.Point(459, 50);
            this.leftEdgeMinCountBox.Margin = new System.Windows.Forms.Padding(2);
            this.leftEdgeMinCountBox.Name = "ntbNseLEdgeMinCount";
            this.leftEdgeMinCountBox.Size = new System.Drawing.Size(33, 21);
            this.leftEdgeMinCountBox.TabIndex = 12;
            this.leftEdgeMinCountBox.TabStop = false;
            this.leftEdgeMinCountBox.Tag = "XC";
            this.leftEdgeMinCountBox.Text = "40";
            this.leftEdgeMinCountBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.leftEdgeMinCountBox.ShowValue(40);
            // 
            // ntbNseInnerMinCount
            // 
            this.innerMinCountBox.Maximum = 4095;
            this.innerMinCountBox.Minimum = 1;
            this.innerMinCountBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.innerMinCountBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.innerMinCountBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.innerMinCountBox.SetFormat("X4");
            this.innerMinCountBox.SetRangeCheck(true);
            this.innerMinCountBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.innerMinCountBox.SetAutoFormat(true);
            this.innerMinCountBox.Location = new System.Drawing.Point(496, 50);
            this.innerMinCountBox.Margin = new System.Windows.Forms.Padding(2);
            this.innerMinCountBox.Name = "ntbNseInnerMinCount";
            this.innerMinCountBox.Size = new System.Drawing.Size(33, 21);
            this.innerMinCountBox.TabIndex = 12;
            this.innerMinCountBox.TabStop = false;
            this.innerMinCountBox.Tag = "XC";
            this.innerMinCountBox.Text = "40";
            this.innerMinCountBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.innerMinCountBox.ShowValue(40);
            // 
            // ntbNseREdgeMinCount
            // 
            this.rightEdgeMinCountBox.Maximum = 4095;
            this.rightEdgeMinCountBox.Minimum = 1;
            this.rightEdgeMinCountBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightEdgeMinCountBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.rightEdgeMinCountBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rightEdgeMinCountBox.SetFormat("X4");
            this.rightEdgeMinCountBox.SetRangeCheck(true);
            this.rightEdgeMinCountBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.rightEdgeMinCountBox.SetAutoFormat(true);
            this.rightEdgeMinCountBox.Location = new System.Drawing.Point(533, 50);
            this.rightEdgeMinCountBox.Margin = new System.Windows.Forms.Padding(2);
            this.rightEdgeMinCountBox.Name = "ntbNseREdgeMinCount";
            this.rightEdgeMinCountBox.Size = new System.Drawing.Size(33, 21);
            this.rightEdgeMinCountBox.TabIndex = 12;
            this.rightEdgeMinCountBox.TabStop = false;
            this.rightEdgeMinCountBox.Tag = "XC";
            this.rightEdgeMinCountBox.Text = "40";
            this.rightEdgeMinCountBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.rightEdgeMinCountBox.ShowValue(40);
            // 
            // lbNseDeltaLf
            // 
            this.deltaLfLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaLfLabel.AutoSize = true;
            this.deltaLfLabel.Location = new System.Drawing.Point(108, 14);
            this.deltaLfLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.deltaLfLabel.Name = "lbNseDeltaLf";
            this.deltaLfLabel.Size = new System.Drawing.Size(40, 12);
            this.deltaLfLabel.TabIndex = 10;
            this.deltaLfLabel.Text = "DeltaLf";
            // 
            // ntbNseDeltaLfMin
            // 
            this.deltaLfMinBox.Maximum = 2047;
            this.deltaLfMinBox.Minimum = -2047;
            this.deltaLfMinBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaLfMinBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.deltaLfMinBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.deltaLfMinBox.SetFormat("X4");
            this.deltaLfMinBox.SetRangeCheck(true);
            this.deltaLfMinBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.deltaLfMinBox.SetAutoFormat(true);
            this.deltaLfMinBox.Location = new System.Drawing.Point(152, 9);
            this.deltaLfMinBox.Margin = new System.Windows.Forms.Padding(2);
            this.deltaLfMinBox.Name = "ntbNseDeltaLfMin";
            this.deltaLfMinBox.Size = new System.Drawing.Size(33, 21);
            this.deltaLfMinBox.TabIndex = 12;
            this.deltaLfMinBox.TabStop = false;
            this.deltaLfMinBox.Tag = "XC";
            this.deltaLfMinBox.Text = "-60";
            this.deltaLfMinBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.deltaLfMinBox.ShowValue(-60);
            // 
            // ntbNseDeltaLfMax
            // 
            this.deltaLfMaxBox.Maximum = 4095;
            this.deltaLfMaxBox.Minimum = 1;
            this.deltaLfMaxBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaLfMaxBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.deltaLfMaxBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.deltaLfMaxBox.SetFormat("X4");
            this.deltaLfMaxBox.SetRangeCheck(true);
            this.deltaLfMaxBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.deltaLfMaxBox.SetAutoFormat(true);
            this.deltaLfMaxBox.Location = new System.Drawing.Point(189, 9);
            this.deltaLfMaxBox.Margin = new System.Windows.Forms.Padding(2);
            this.deltaLfMaxBox.Name = "ntbNseDeltaLfMax";
            this.deltaLfMaxBox.Size = new System.Drawing.Size(33, 21);
            this.deltaLfMaxBox.TabIndex = 12;
            this.deltaLfMaxBox.TabStop = false;
            this.deltaLfMaxBox.Tag = "XC";
            this.deltaLfMaxBox.Text = "60";
            this.deltaLfMaxBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.deltaLfMaxBox.ShowValue(60);
            // 
            // lbNseDeltaIn
            // 
            this.deltaInLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaInLabel.AutoSize = true;
            this.deltaInLabel.Location = new System.Drawing.Point(258, 14);
            this.deltaInLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.deltaInLabel.Name = "lbNseDeltaIn";
            this.deltaInLabel.Size = new System.Drawing.Size(39, 12);
            this.deltaInLabel.TabIndex = 10;
            this.deltaInLabel.Text = "DeltaIn";
            // 
            // ntbNseDeltaInMin
            // 
            this.deltaInMinBox.Maximum = 2047;
            this.deltaInMinBox.Minimum = -2047;
            this.deltaInMinBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaInMinBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.deltaInMinBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.deltaInMinBox.SetFormat("X4");
            this.deltaInMinBox.SetRangeCheck(true);
            this.deltaInMinBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.deltaInMinBox.SetAutoFormat(true);
            this.deltaInMinBox.Location = new System.Drawing.Point(301, 9);
            this.deltaInMinBox.Margin = new System.Windows.Forms.Padding(2);
            this.deltaInMinBox.Name = "ntbNseDeltaInMin";
            this.deltaInMinBox.Size = new System.Drawing.Size(33, 21);
            this.deltaInMinBox.TabIndex = 12;
            this.deltaInMinBox.TabStop = false;
            this.deltaInMinBox.Tag = "XC";
            this.deltaInMinBox.Text = "-50";
            this.deltaInMinBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.deltaInMinBox.ShowValue(-50);
            // 
            // ntbNseDeltaInMax
            // 
            this.deltaInMaxBox.Maximum = 4095;
            this.deltaInMaxBox.Minimum = 1;
            this.deltaInMaxBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaInMaxBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.deltaInMaxBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.deltaInMaxBox.SetFormat("X4");
            this.deltaInMaxBox.SetRangeCheck(true);
            this.deltaInMaxBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.deltaInMaxBox.SetAutoFormat(true);
            this.deltaInMaxBox.Location = new System.Drawing.Point(338, 9);
            this.deltaInMaxBox.Margin = new System.Windows.Forms.Padding(2);
            this.deltaInMaxBox.Name = "ntbNseDeltaInMax";
            this.deltaInMaxBox.Size = new System.Drawing.Size(33, 21);
            this.deltaInMaxBox.TabIndex = 12;
            this.deltaInMaxBox.TabStop = false;
            this.deltaInMaxBox.Tag = "XC";
            this.deltaInMaxBox.Text = "50";
            this.deltaInMaxBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.deltaInMaxBox.ShowValue(50);
            // 
            // lbNseDeltaRt
            // 
            this.deltaRtLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaRtLabel.AutoSize = true;
            this.deltaRtLabel.Location = new System.Drawing.Point(375, 14);
            this.deltaRtLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.deltaRtLabel.Name = "lbNseDeltaRt";
            this.deltaRtLabel.Size = new System.Drawing.Size(40, 12);
            this.deltaRtLabel.TabIndex = 10;
            this.deltaRtLabel.Text = "DeltaRt";
            // 
            // ntbNseDeltaRtMin
            // 
            this.deltaRtMinBox.Maximum = 2047;
            this.deltaRtMinBox.Minimum = -2047;
            this.deltaRtMinBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaRtMinBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.deltaRtMinBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.deltaRtMinBox.SetFormat("X4");
            this.deltaRtMinBox.SetRangeCheck(true);
            this.deltaRtMinBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.deltaRtMinBox.SetAutoFormat(true);
            this.deltaRtMinBox.Location = new System.Drawing.Point(459, 9);
            this.deltaRtMinBox.Margin = new System.Windows.Forms.Padding(2);
            this.deltaRtMinBox.Name = "ntbNseDeltaRtMin";
            this.deltaRtMinBox.Size = new System.Drawing.Size(33, 21);
            this.deltaRtMinBox.TabIndex = 12;
            this.deltaRtMinBox.TabStop = false;
            this.deltaRtMinBox.Tag = "XC";
            this.deltaRtMinBox.Text = "-60";
            this.deltaRtMinBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.deltaRtMinBox.ShowValue(-60);
            // 
            // ntbNseDeltaRtMax
            // 
            this.deltaRtMaxBox.Maximum = 4095;
            this.deltaRtMaxBox.Minimum = 1;
            this.deltaRtMaxBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deltaRtMaxBox.SetInputStyle(global::Firmware.Indicator.NumberStyle.Decimal);
            this.deltaRtMaxBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.deltaRtMaxBox.SetFormat("X4");
            this.deltaRtMaxBox.SetRangeCheck(true);
            this.deltaRtMaxBox.SetDisplayStyle(global::Firmware.Indicator.NumberStyle.Hexadecimal);
            this.deltaRtMaxBox.SetAutoFormat(true);
            this.deltaRtMaxBox.Location = new System.Drawing.Point(496, 9);
            this.deltaRtMaxBox.Margin = new System.Windows.Forms.Padding(2);
            this.deltaRtMaxBox.Name = "ntbNseDeltaRtMax";
            this.deltaRtMaxBox.Size = new System.Drawing.Size(33, 21);
            this.deltaRtMaxBox.TabIndex = 12;
            this.deltaRtMaxBox.TabStop = false;
            this.deltaRtMaxBox.Tag = "XC";
            this.deltaRtMaxBox.Text = "60";
            this.deltaRtMaxBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.deltaRtMaxBox.ShowValue(60);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            this.mainLayout.AutoSize = true;
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainLayout.Controls.Add(this.deltaTestCheck, 0, 0);
            this.mainLayout.Controls.Add(this.noiseTestLayout, 1, 0);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Margin = new System.Windows.Forms.Padding(0);
            this.mainLayout.Name = "tableLayoutPanel1";
            this.mainLayout.RowCount = 1;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Size = new System.Drawing.Size(688, 81);
            this.mainLayout.TabIndex = 52;
            // 
            // uctisImgNoiseChk
            // 
            this.deltaTestCheck.BackColor = System.Drawing.SystemColors.Control;
            this.deltaTestCheck.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deltaTestCheck.SetChecked(false);
            this.deltaTestCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deltaTestCheck.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.deltaTestCheck.SetCaption("Delta Test");
            this.deltaTestCheck.Location = new System.Drawing.Point(0, 0);
            this.deltaTestCheck.Margin = new System.Windows.Forms.Padding(0);
            this.deltaTestCheck.Name = "uctisImgNoiseChk";
            this.deltaTestCheck.SetReadOnly(false);
            this.deltaTestCheck.Size = new System.Drawing.Size(120, 81);
            this.deltaTestCheck.SetLogMode(global::Configuration.LogMode.A);
            this.deltaTestCheck.TabIndex = 0;
            // 
            // UserControlDeltaTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "UserControlDeltaTest";
            this.Size = new System.Drawing.Size(688, 81);
            this.noiseTestLayout.ResumeLayout(false);
            this.noiseTestLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
