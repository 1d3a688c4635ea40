/*
 * Edits min/max thresholds for ten horizontal and vertical checks (Inner, Top, Bottom, Left and
 * Right, each with H and V), plus a sample count, an edge count and a no-corner flag. Each value
 * is exposed as an int or bool property that reads or writes the matching ValueBox through its B
 * accessor. InitializeComponent builds the grid and hooks all twenty threshold boxes' TextChanged
 * to ThresholdTextChanged. That handler finds a box's partner by control name and flags both boxes
 * unless min is below max. OnPanelLoad adds tooltips, also chosen by name, so renaming a control
 * changes both behaviours.
 */
using Device;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Common
{
    public class SinglePointTestPanel : UserControl
    {
        /// <summary>
        /// Owns the ErrorProvider and the ToolTip created in OnPanelLoad, so Dispose releases both
        /// together.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tlpSinglePointTst;
        private Label lbDataDiffTstInnerH;
        private Label lbDataDiffTstTopH;
        private Label lbDataDiffTstBottomH;
        private Label lbDataDiffTstLeftH;
        private ValueBox ntbDataDiffTstLeftHMin;
        private ValueBox ntbDataDiffTstLeftHMax;
        private Label lbDataDiffTstRightH;
        private ValueBox ntbDataDiffTstRightHMin;
        private ValueBox ntbDataDiffTstRightHMax;
        private ValueBox ntbDataDiffTstInnerHMin;
        private ValueBox ntbDataDiffTstInnerHMax;
        private ValueBox ntbDataDiffTstTopHMin;
        private ValueBox ntbDataDiffTstTopHMax;
        private ValueBox ntbDataDiffTstBottomHMin;
        private ValueBox ntbDataDiffTstBottomHMax;
        private Label lbDataDiffTstInnerV;
        private ValueBox ntbDataDiffTstInnerVMin;
        private ValueBox ntbDataDiffTstInnerVMax;
        private Label lbDataDiffTstTopV;
        private ValueBox ntbDataDiffTstTopVMin;
        private ValueBox ntbDataDiffTstTopVMax;
        private Label lbDataDiffTstBottomV;
        private ValueBox ntbDataDiffTstBottomVMin;
        private ValueBox ntbDataDiffTstBottomVMax;
        private Label lbDataDiffTstLeftV;
        private ValueBox ntbDataDiffTstLeftVMin;
        private ValueBox ntbDataDiffTstLeftVMax;
        private Label lbDataDiffTstRightV;
        private ValueBox ntbDataDiffTstRightVMin;
        private ValueBox ntbDataDiffTstRightVMax;
        private TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Shows the per-box message that ThresholdTextChanged sets or clears; its ContainerControl
        /// is this panel.
        /// </summary>
        private ErrorProvider errorProvider;
        private TableLayoutPanel tableLayoutPanel1;
        private ValueBox ntbDataDiffTstEdgeNum;
        private Label lbEdgeNum;
        private ValueBox ntbSampleNum;
        private Label lbSampleNum;
        private CheckBox cbNoCornerChk;
        /// <summary>
        /// Each getter narrows the ValueBox's long to int, so in the default unchecked context a
        /// value outside int range wraps rather than throwing. Each setter widens the int to long.
        /// </summary>
        public int InnerHMaxValue { get { return (int)this.ntbDataDiffTstInnerHMax.B(); } set { this.ntbDataDiffTstInnerHMax.B((long)value); } }
        public int InnerHMinValue { get { return (int)this.ntbDataDiffTstInnerHMin.B(); } set { this.ntbDataDiffTstInnerHMin.B((long)value); } }
        public int TopHMaxValue { get { return (int)this.ntbDataDiffTstTopHMax.B(); } set { this.ntbDataDiffTstTopHMax.B((long)value); } }
        public int TopHMinValue { get { return (int)this.ntbDataDiffTstTopHMin.B(); } set { this.ntbDataDiffTstTopHMin.B((long)value); } }
        public int BottomHMaxValue { get { return (int)this.ntbDataDiffTstBottomHMax.B(); } set { this.ntbDataDiffTstBottomHMax.B((long)value); } }
        public int BottomHMinValue { get { return (int)this.ntbDataDiffTstBottomHMin.B(); } set { this.ntbDataDiffTstBottomHMin.B((long)value); } }
        public int LeftHMaxValue { get { return (int)this.ntbDataDiffTstLeftHMax.B(); } set { this.ntbDataDiffTstLeftHMax.B((long)value); } }
        public int LeftHMinValue { get { return (int)this.ntbDataDiffTstLeftHMin.B(); } set { this.ntbDataDiffTstLeftHMin.B((long)value); } }
        public int RightHMaxValue { get { return (int)this.ntbDataDiffTstRightHMax.B(); } set { this.ntbDataDiffTstRightHMax.B((long)value); } }
        public int RightHMinValue { get { return (int)this.ntbDataDiffTstRightHMin.B(); } set { this.ntbDataDiffTstRightHMin.B((long)value); } }
        public int InnerVMaxValue { get { return (int)this.ntbDataDiffTstInnerVMax.B(); } set { this.ntbDataDiffTstInnerVMax.B((long)value); } }
        public int InnerVMinValue { get { return (int)this.ntbDataDiffTstInnerVMin.B(); } set { this.ntbDataDiffTstInnerVMin.B((long)value); } }
        public int TopVMaxValue { get { return (int)this.ntbDataDiffTstTopVMax.B(); } set { this.ntbDataDiffTstTopVMax.B((long)value); } }
        public int TopVMinValue { get { return (int)this.ntbDataDiffTstTopVMin.B(); } set { this.ntbDataDiffTstTopVMin.B((long)value); } }
        public int BottomVMaxValue { get { return (int)this.ntbDataDiffTstBottomVMax.B(); } set { this.ntbDataDiffTstBottomVMax.B((long)value); } }
        public int BottomVMinValue { get { return (int)this.ntbDataDiffTstBottomVMin.B(); } set { this.ntbDataDiffTstBottomVMin.B((long)value); } }
        public int LeftVMaxValue { get { return (int)this.ntbDataDiffTstLeftVMax.B(); } set { this.ntbDataDiffTstLeftVMax.B((long)value); } }
        public int LeftVMinValue { get { return (int)this.ntbDataDiffTstLeftVMin.B(); } set { this.ntbDataDiffTstLeftVMin.B((long)value); } }
        public int RightVMaxValue { get { return (int)this.ntbDataDiffTstRightVMax.B(); } set { this.ntbDataDiffTstRightVMax.B((long)value); } }
        public int RightVMinValue { get { return (int)this.ntbDataDiffTstRightVMin.B(); } set { this.ntbDataDiffTstRightVMin.B((long)value); } }
        public int SampleNumValue { get { return (int)this.ntbSampleNum.B(); } set { this.ntbSampleNum.B((long)value); } }
        public int EdgeNumValue { get { return (int)this.ntbDataDiffTstEdgeNum.B(); } set { this.ntbDataDiffTstEdgeNum.B((long)value); } }
        public bool NoCornerChecked { get { return this.cbNoCornerChk.Checked; } set { this.cbNoCornerChk.Checked = value; } }
        public SinglePointTestPanel()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Runs on Load and chooses tooltip text only from control names.
        /// </summary>
        private void OnPanelLoad(object sender, EventArgs e)
        {
            // Passing the components container ties the tooltip's lifetime to the panel's Dispose.
            ToolTip toolTip = new System.Windows.Forms.ToolTip(this.components);
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            // Only the threshold grid is scanned, so the sample, edge and checkbox controls get no
            // tooltip.
            foreach (Control control in this.tlpSinglePointTst.Controls)
            {
                if (control.Name.StartsWith("lbData"))
                {
                    toolTip.SetToolTip(control, "(Min, Max)");
                }

                // Labels never end in Min or Max, so each control gets at most one of these tips.
                if (control.Name.EndsWith("Min"))
                {
                    toolTip.SetToolTip(control, "Min threshold");
                }

                if (control.Name.EndsWith("Max"))
                {
                    toolTip.SetToolTip(control, "Max threshold");
                }
            }
        }
        /// <summary>
        /// Validates one min/max pair after either of its boxes changes, then colours and flags
        /// both boxes of the pair together.
        /// </summary>
        private void ThresholdTextChanged(object sender, EventArgs e)
        {
            // The cast requires the sender to be a TextBox. For example, "ntbDataDiffTstInnerHMax"
            // becomes the prefix "ntbDataDiffTstInnerH".
            string prefix = ((TextBox)sender).Name;
            if (prefix.EndsWith("Max"))
            {
                prefix = prefix.Replace("Max", "");
            }
            else
            {
                // Any name not ending in Max is treated as a Min box; only Min and Max boxes are
                // wired to this handler.
                prefix = prefix.Replace("Min","");
            }

            // These starting values fail the min < max test, so the pair is flagged unless both
            // texts parse.
            long minValue = 1;
            long maxValue = -1;

            try
            {
                // Labels start with "lb", so the prefix matches only the two boxes of this pair.
                foreach (Control control in this.tlpSinglePointTst.Controls)
                {
                    if (control.Name.StartsWith(prefix))
                    {
                        if (control.Name.EndsWith("Min"))
                        {
                            // Empty or non-numeric text throws here, and the catch then resets
                            // both values so the pair is flagged.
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

            // Runs outside the try, so both boxes are always updated, even after a parse failure.
            foreach (Control control in this.tlpSinglePointTst.Controls)
            {
                // The test is strict. With min -20 and max 20 the error is cleared, but with min 5
                // and max 5 both boxes are flagged.
                if (minValue < maxValue)
                {
                    if (control.Name.StartsWith(prefix))
                    {
                        // An empty message removes the error icon; ResetBackColor undoes the pink
                        // background set below.
                        this.errorProvider.SetError(control, "");
                        control.ResetBackColor();
                    }
                }
                else if (control.Name.StartsWith(prefix))
                {
                    this.errorProvider.SetError(control, "Please check Min and Max value !");
                    control.BackColor = Color.Pink;
                }
            }
        }

        /// <summary>
        /// Disposing the container also disposes the ErrorProvider and the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing) { if (disposing && (this.components != null)) { this.components.Dispose(); } base.Dispose(disposing); }
        /// <summary>
        /// Nests the threshold grid (a label, Min box and Max box five times per row, H row then V
        /// row) above a row holding SampleNum, EdgeNum and the no-corner checkbox. It sets
        /// thresholds to -20 and 20 and both counts to 4. Handlers are attached after the initial
        /// values are set, and Load is wired to OnPanelLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tlpSinglePointTst = new TableLayoutPanel();
            this.lbDataDiffTstInnerH = new Label();
            this.lbDataDiffTstTopH = new Label();
            this.lbDataDiffTstBottomH = new Label();
            this.lbDataDiffTstLeftH = new Label();
            this.lbDataDiffTstRightH = new Label();
            this.lbDataDiffTstInnerV = new Label();
            this.lbDataDiffTstTopV = new Label();
            this.lbDataDiffTstBottomV = new Label();
            this.lbDataDiffTstLeftV = new Label();
            this.lbDataDiffTstRightV = new Label();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lbSampleNum = new Label();
            this.lbEdgeNum = new Label();
            this.cbNoCornerChk = new CheckBox();
            this.errorProvider = new ErrorProvider(this.components);
            this.ntbDataDiffTstEdgeNum = new ValueBox();
            this.ntbSampleNum = new ValueBox();
            this.ntbDataDiffTstInnerHMin = new ValueBox();
            this.ntbDataDiffTstInnerHMax = new ValueBox();
            this.ntbDataDiffTstTopHMin = new ValueBox();
            this.ntbDataDiffTstTopHMax = new ValueBox();
            this.ntbDataDiffTstBottomHMin = new ValueBox();
            this.ntbDataDiffTstBottomHMax = new ValueBox();
            this.ntbDataDiffTstLeftHMin = new ValueBox();
            this.ntbDataDiffTstLeftHMax = new ValueBox();
            this.ntbDataDiffTstRightHMin = new ValueBox();
            this.ntbDataDiffTstRightHMax = new ValueBox();
            this.ntbDataDiffTstInnerVMin = new ValueBox();
            this.ntbDataDiffTstInnerVMax = new ValueBox();
            this.ntbDataDiffTstTopVMin = new ValueBox();
            this.ntbDataDiffTstTopVMax = new ValueBox();
            this.ntbDataDiffTstBottomVMin = new ValueBox();
            this.ntbDataDiffTstBottomVMax = new ValueBox();
            this.ntbDataDiffTstLeftVMin = new ValueBox();
            this.ntbDataDiffTstLeftVMax = new ValueBox();
            this.ntbDataDiffTstRightVMin = new ValueBox();
            this.ntbDataDiffTstRightVMax = new ValueBox();
            this.tlpSinglePointTst.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            base.SuspendLayout();
            this.tlpSinglePointTst.BackColor = Color.Transparent;
            this.tlpSinglePointTst.ColumnCount = 15;
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.ColumnStyles.Add(new ColumnStyle());
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstInnerH, 0, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerHMin, 1, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerHMax, 2, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstTopH, 3, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopHMin, 4, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopHMax, 5, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstBottomH, 6, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomHMin, 7, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomHMax, 8, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstLeftH, 9, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftHMin, 10, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftHMax, 11, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstRightH, 12, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightHMin, 13, 0);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightHMax, 14, 0);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstInnerV, 0, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerVMin, 1, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstInnerVMax, 2, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstTopV, 3, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopVMin, 4, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstTopVMax, 5, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstBottomV, 6, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomVMin, 7, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstBottomVMax, 8, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstLeftV, 9, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftVMin, 10, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstLeftVMax, 11, 1);
            this.tlpSinglePointTst.Controls.Add(this.lbDataDiffTstRightV, 12, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightVMin, 13, 1);
            this.tlpSinglePointTst.Controls.Add(this.ntbDataDiffTstRightVMax, 14, 1);
            this.tlpSinglePointTst.Dock = DockStyle.Fill;
            this.tlpSinglePointTst.Location = new Point(0, 0);
            this.tlpSinglePointTst.Margin = new Padding(0);
            this.tlpSinglePointTst.Name = "tlpSinglePointTst";
            this.tlpSinglePointTst.RowCount = 2;
            this.tlpSinglePointTst.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tlpSinglePointTst.RowStyles.Add(new RowStyle(SizeType.Absolute, 35f));
            this.tlpSinglePointTst.Size = new Size(613, 84);
            this.tlpSinglePointTst.TabIndex = 57;
            this.lbDataDiffTstInnerH.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstInnerH.AutoSize = true;
            this.lbDataDiffTstInnerH.Location = new Point(2, 0x12);
            this.lbDataDiffTstInnerH.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstInnerH.Name = "lbDataDiffTstInnerH";
            this.lbDataDiffTstInnerH.Size = new Size(0x1a, 12);
            this.lbDataDiffTstInnerH.TabIndex = 10;
            this.lbDataDiffTstInnerH.Text = "InH ";
            this.lbDataDiffTstTopH.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstTopH.AutoSize = true;
            this.lbDataDiffTstTopH.Location = new Point(120, 0x12);
            this.lbDataDiffTstTopH.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstTopH.Name = "lbDataDiffTstTopH";
            this.lbDataDiffTstTopH.Size = new Size(0x20, 12);
            this.lbDataDiffTstTopH.TabIndex = 10;
            this.lbDataDiffTstTopH.Text = "TopH";
            this.lbDataDiffTstBottomH.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstBottomH.AutoSize = true;
            this.lbDataDiffTstBottomH.Location = new Point(244, 0x12);
            this.lbDataDiffTstBottomH.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstBottomH.Name = "lbDataDiffTstBottomH";
            this.lbDataDiffTstBottomH.Size = new Size(0x21, 12);
            this.lbDataDiffTstBottomH.TabIndex = 10;
            this.lbDataDiffTstBottomH.Text = "BtmH";
            this.lbDataDiffTstLeftH.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstLeftH.AutoSize = true;
            this.lbDataDiffTstLeftH.Location = new Point(0x171, 0x12);
            this.lbDataDiffTstLeftH.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstLeftH.Name = "lbDataDiffTstLeftH";
            this.lbDataDiffTstLeftH.Size = new Size(0x18, 12);
            this.lbDataDiffTstLeftH.TabIndex = 10;
            this.lbDataDiffTstLeftH.Text = "LfH";
            this.lbDataDiffTstRightH.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstRightH.AutoSize = true;
            this.lbDataDiffTstRightH.Location = new Point(0x1e5, 0x12);
            this.lbDataDiffTstRightH.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstRightH.Name = "lbDataDiffTstRightH";
            this.lbDataDiffTstRightH.Size = new Size(0x18, 12);
            this.lbDataDiffTstRightH.TabIndex = 10;
            this.lbDataDiffTstRightH.Text = "RtH";
            this.lbDataDiffTstInnerV.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstInnerV.AutoSize = true;
            this.lbDataDiffTstInnerV.Location = new Point(2, 60);
            this.lbDataDiffTstInnerV.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstInnerV.Name = "lbDataDiffTstInnerV";
            this.lbDataDiffTstInnerV.Size = new Size(0x17, 12);
            this.lbDataDiffTstInnerV.TabIndex = 0x11;
            this.lbDataDiffTstInnerV.Text = "InV";
            this.lbDataDiffTstTopV.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstTopV.AutoSize = true;
            this.lbDataDiffTstTopV.Location = new Point(120, 60);
            this.lbDataDiffTstTopV.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstTopV.Name = "lbDataDiffTstTopV";
            this.lbDataDiffTstTopV.Size = new Size(0x20, 12);
            this.lbDataDiffTstTopV.TabIndex = 0x13;
            this.lbDataDiffTstTopV.Text = "TopV";
            this.lbDataDiffTstBottomV.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstBottomV.AutoSize = true;
            this.lbDataDiffTstBottomV.Location = new Point(244, 60);
            this.lbDataDiffTstBottomV.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstBottomV.Name = "lbDataDiffTstBottomV";
            this.lbDataDiffTstBottomV.Size = new Size(0x21, 12);
            this.lbDataDiffTstBottomV.TabIndex = 0x15;
            this.lbDataDiffTstBottomV.Text = "BtmV";
            this.lbDataDiffTstLeftV.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstLeftV.AutoSize = true;
            this.lbDataDiffTstLeftV.Location = new Point(0x171, 60);
            this.lbDataDiffTstLeftV.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstLeftV.Name = "lbDataDiffTstLeftV";
            this.lbDataDiffTstLeftV.Size = new Size(0x18, 12);
            this.lbDataDiffTstLeftV.TabIndex = 0x17;
            this.lbDataDiffTstLeftV.Text = "LfV";
            this.lbDataDiffTstRightV.Anchor = AnchorStyles.Left;
            this.lbDataDiffTstRightV.AutoSize = true;
            this.lbDataDiffTstRightV.Location = new Point(0x1e5, 60);
            this.lbDataDiffTstRightV.Margin = new Padding(2, 0, 2, 0);
            this.lbDataDiffTstRightV.Name = "lbDataDiffTstRightV";
            this.lbDataDiffTstRightV.Size = new Size(0x18, 12);
            this.lbDataDiffTstRightV.TabIndex = 0x19;
            this.lbDataDiffTstRightV.Text = "RtV";
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tlpSinglePointTst, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 66.67f));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33f));
            this.tableLayoutPanel2.Size = new Size(613, 127);
            this.tableLayoutPanel2.TabIndex = 0x3b;
            this.tableLayoutPanel1.ColumnCount = 11;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 312f));
            this.tableLayoutPanel1.Controls.Add(this.cbNoCornerChk, 9, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbEdgeNum, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSampleNum, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbDataDiffTstEdgeNum, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSampleNum, 6, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(3, 0x57);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 37f));
            this.tableLayoutPanel1.Size = new Size(0x25f, 0x25);
            this.tableLayoutPanel1.TabIndex = 0x3a;
            this.lbSampleNum.Anchor = AnchorStyles.Left;
            this.lbSampleNum.AutoSize = true;
            this.lbSampleNum.Location = new Point(2, 12);
            this.lbSampleNum.Margin = new Padding(2, 0, 2, 0);
            this.lbSampleNum.Name = "lbSampleNum";
            this.lbSampleNum.Size = new Size(0x3e, 12);
            this.lbSampleNum.TabIndex = 15;
            this.lbSampleNum.Text = "SampleNum";
            this.lbEdgeNum.Anchor = AnchorStyles.Left;
            this.lbEdgeNum.AutoSize = true;
            this.lbEdgeNum.Location = new Point(0x70, 12);
            this.lbEdgeNum.Margin = new Padding(2, 0, 2, 0);
            this.lbEdgeNum.Name = "lbEdgeNum";
            this.lbEdgeNum.Size = new Size(0x34, 12);
            this.lbEdgeNum.TabIndex = 0x1b;
            this.lbEdgeNum.Text = "EdgeNum";
            this.cbNoCornerChk.Anchor = AnchorStyles.Left;
            this.cbNoCornerChk.AutoSize = true;
            this.cbNoCornerChk.Location = new Point(0xd5, 10);
            this.cbNoCornerChk.Name = "cbNoCornerChk";
            this.cbNoCornerChk.Size = new Size(0x52, 0x10);
            this.cbNoCornerChk.TabIndex = 0x1d;
            this.cbNoCornerChk.Text = "NoCor.Chk";
            this.cbNoCornerChk.UseVisualStyleBackColor = true;
            this.errorProvider.ContainerControl = this;
            this.ntbDataDiffTstEdgeNum.k_ = 0x40L;
            this.ntbDataDiffTstEdgeNum.l_ = 1L;
            this.ntbDataDiffTstEdgeNum.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstEdgeNum.a(ValueBox.bx.a);
            this.ntbDataDiffTstEdgeNum.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstEdgeNum.A("X4");
            this.ntbDataDiffTstEdgeNum.a(true);
            this.ntbDataDiffTstEdgeNum.A(ValueBox.bx.b);
            this.ntbDataDiffTstEdgeNum.A(true);
            this.ntbDataDiffTstEdgeNum.Location = new Point(0xa8, 8);
            this.ntbDataDiffTstEdgeNum.Margin = new Padding(2);
            this.ntbDataDiffTstEdgeNum.Name = "ntbDataDiffTstEdgeNum";
            this.ntbDataDiffTstEdgeNum.Size = new Size(40, 0x15);
            this.ntbDataDiffTstEdgeNum.TabIndex = 0x1c;
            this.ntbDataDiffTstEdgeNum.TabStop = false;
            this.ntbDataDiffTstEdgeNum.Tag = "XC";
            this.ntbDataDiffTstEdgeNum.Text = "4";
            this.ntbDataDiffTstEdgeNum.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstEdgeNum.B(4L);
            this.ntbSampleNum.k_ = 0x40L;
            this.ntbSampleNum.l_ = 1L;
            this.ntbSampleNum.Anchor = AnchorStyles.Left;
            this.ntbSampleNum.a(ValueBox.bx.a);
            this.ntbSampleNum.Font = new Font("Tahoma", 8.25f);
            this.ntbSampleNum.A("X4");
            this.ntbSampleNum.a(true);
            this.ntbSampleNum.A(ValueBox.bx.b);
            this.ntbSampleNum.A(true);
            this.ntbSampleNum.Location = new Point(0x44, 8);
            this.ntbSampleNum.Margin = new Padding(2);
            this.ntbSampleNum.Name = "ntbSampleNum";
            this.ntbSampleNum.Size = new Size(40, 0x15);
            this.ntbSampleNum.TabIndex = 0x10;
            this.ntbSampleNum.TabStop = false;
            this.ntbSampleNum.Tag = "XC";
            this.ntbSampleNum.Text = "4";
            this.ntbSampleNum.TextAlign = HorizontalAlignment.Center;
            this.ntbSampleNum.B(4L);
            this.ntbDataDiffTstInnerHMin.k_ = 0L;
            this.ntbDataDiffTstInnerHMin.l_ = 0L;
            this.ntbDataDiffTstInnerHMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstInnerHMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstInnerHMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstInnerHMin.A("X4");
            this.ntbDataDiffTstInnerHMin.a(true);
            this.ntbDataDiffTstInnerHMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstInnerHMin.A(true);
            this.ntbDataDiffTstInnerHMin.Location = new Point(0x20, 14);
            this.ntbDataDiffTstInnerHMin.Margin = new Padding(2);
            this.ntbDataDiffTstInnerHMin.Name = "ntbDataDiffTstInnerHMin";
            this.ntbDataDiffTstInnerHMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstInnerHMin.TabIndex = 9;
            this.ntbDataDiffTstInnerHMin.TabStop = false;
            this.ntbDataDiffTstInnerHMin.Tag = "XC";
            this.ntbDataDiffTstInnerHMin.Text = "-20";
            this.ntbDataDiffTstInnerHMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerHMin.B(-20L);
            this.ntbDataDiffTstInnerHMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstInnerHMax.k_ = 0L;
            this.ntbDataDiffTstInnerHMax.l_ = 0L;
            this.ntbDataDiffTstInnerHMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstInnerHMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstInnerHMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstInnerHMax.A("X4");
            this.ntbDataDiffTstInnerHMax.a(true);
            this.ntbDataDiffTstInnerHMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstInnerHMax.A(true);
            this.ntbDataDiffTstInnerHMax.Location = new Point(0x4c, 14);
            this.ntbDataDiffTstInnerHMax.Margin = new Padding(2);
            this.ntbDataDiffTstInnerHMax.Name = "ntbDataDiffTstInnerHMax";
            this.ntbDataDiffTstInnerHMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstInnerHMax.TabIndex = 9;
            this.ntbDataDiffTstInnerHMax.TabStop = false;
            this.ntbDataDiffTstInnerHMax.Tag = "XC";
            this.ntbDataDiffTstInnerHMax.Text = "20";
            this.ntbDataDiffTstInnerHMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerHMax.B(20L);
            this.ntbDataDiffTstInnerHMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstTopHMin.k_ = 0L;
            this.ntbDataDiffTstTopHMin.l_ = 0L;
            this.ntbDataDiffTstTopHMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstTopHMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstTopHMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstTopHMin.A("X4");
            this.ntbDataDiffTstTopHMin.a(true);
            this.ntbDataDiffTstTopHMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstTopHMin.A(true);
            this.ntbDataDiffTstTopHMin.Location = new Point(0x9c, 14);
            this.ntbDataDiffTstTopHMin.Margin = new Padding(2);
            this.ntbDataDiffTstTopHMin.Name = "ntbDataDiffTstTopHMin";
            this.ntbDataDiffTstTopHMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstTopHMin.TabIndex = 9;
            this.ntbDataDiffTstTopHMin.TabStop = false;
            this.ntbDataDiffTstTopHMin.Tag = "XC";
            this.ntbDataDiffTstTopHMin.Text = "-20";
            this.ntbDataDiffTstTopHMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstTopHMin.B(-20L);
            this.ntbDataDiffTstTopHMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstTopHMax.k_ = 0L;
            this.ntbDataDiffTstTopHMax.l_ = 0L;
            this.ntbDataDiffTstTopHMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstTopHMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstTopHMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstTopHMax.A("X4");
            this.ntbDataDiffTstTopHMax.a(true);
            this.ntbDataDiffTstTopHMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstTopHMax.A(true);
            this.ntbDataDiffTstTopHMax.Location = new Point(200, 14);
            this.ntbDataDiffTstTopHMax.Margin = new Padding(2);
            this.ntbDataDiffTstTopHMax.Name = "ntbDataDiffTstTopHMax";
            this.ntbDataDiffTstTopHMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstTopHMax.TabIndex = 9;
            this.ntbDataDiffTstTopHMax.TabStop = false;
            this.ntbDataDiffTstTopHMax.Tag = "XC";
            this.ntbDataDiffTstTopHMax.Text = "20";
            this.ntbDataDiffTstTopHMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstTopHMax.B(20L);
            this.ntbDataDiffTstTopHMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstBottomHMin.k_ = 0L;
            this.ntbDataDiffTstBottomHMin.l_ = 0L;
            this.ntbDataDiffTstBottomHMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstBottomHMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstBottomHMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstBottomHMin.A("X4");
            this.ntbDataDiffTstBottomHMin.a(true);
            this.ntbDataDiffTstBottomHMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstBottomHMin.A(true);
            this.ntbDataDiffTstBottomHMin.Location = new Point(0x119, 14);
            this.ntbDataDiffTstBottomHMin.Margin = new Padding(2);
            this.ntbDataDiffTstBottomHMin.Name = "ntbDataDiffTstBottomHMin";
            this.ntbDataDiffTstBottomHMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstBottomHMin.TabIndex = 9;
            this.ntbDataDiffTstBottomHMin.TabStop = false;
            this.ntbDataDiffTstBottomHMin.Tag = "XC";
            this.ntbDataDiffTstBottomHMin.Text = "-20";
            this.ntbDataDiffTstBottomHMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomHMin.B(-20L);
            this.ntbDataDiffTstBottomHMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstBottomHMax.k_ = 0L;
            this.ntbDataDiffTstBottomHMax.l_ = 0L;
            this.ntbDataDiffTstBottomHMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstBottomHMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstBottomHMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstBottomHMax.A("X4");
            this.ntbDataDiffTstBottomHMax.a(true);
            this.ntbDataDiffTstBottomHMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstBottomHMax.A(true);
            this.ntbDataDiffTstBottomHMax.Location = new Point(0x145, 14);
            this.ntbDataDiffTstBottomHMax.Margin = new Padding(2);
            this.ntbDataDiffTstBottomHMax.Name = "ntbDataDiffTstBottomHMax";
            this.ntbDataDiffTstBottomHMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstBottomHMax.TabIndex = 9;
            this.ntbDataDiffTstBottomHMax.TabStop = false;
            this.ntbDataDiffTstBottomHMax.Tag = "XC";
            this.ntbDataDiffTstBottomHMax.Text = "20";
            this.ntbDataDiffTstBottomHMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomHMax.B(20L);
            this.ntbDataDiffTstBottomHMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstLeftHMin.k_ = 0L;
            this.ntbDataDiffTstLeftHMin.l_ = 0L;
            this.ntbDataDiffTstLeftHMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstLeftHMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstLeftHMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstLeftHMin.A("X4");
            this.ntbDataDiffTstLeftHMin.a(true);
            this.ntbDataDiffTstLeftHMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstLeftHMin.A(true);
            this.ntbDataDiffTstLeftHMin.Location = new Point(0x18d, 14);
            this.ntbDataDiffTstLeftHMin.Margin = new Padding(2);
            this.ntbDataDiffTstLeftHMin.Name = "ntbDataDiffTstLeftHMin";
            this.ntbDataDiffTstLeftHMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstLeftHMin.TabIndex = 9;
            this.ntbDataDiffTstLeftHMin.TabStop = false;
            this.ntbDataDiffTstLeftHMin.Tag = "XC";
            this.ntbDataDiffTstLeftHMin.Text = "-20";
            this.ntbDataDiffTstLeftHMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftHMin.B(-20L);
            this.ntbDataDiffTstLeftHMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstLeftHMax.k_ = 0L;
            this.ntbDataDiffTstLeftHMax.l_ = 0L;
            this.ntbDataDiffTstLeftHMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstLeftHMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstLeftHMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstLeftHMax.A("X4");
            this.ntbDataDiffTstLeftHMax.a(true);
            this.ntbDataDiffTstLeftHMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstLeftHMax.A(true);
            this.ntbDataDiffTstLeftHMax.Location = new Point(0x1b9, 14);
            this.ntbDataDiffTstLeftHMax.Margin = new Padding(2);
            this.ntbDataDiffTstLeftHMax.Name = "ntbDataDiffTstLeftHMax";
            this.ntbDataDiffTstLeftHMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstLeftHMax.TabIndex = 9;
            this.ntbDataDiffTstLeftHMax.TabStop = false;
            this.ntbDataDiffTstLeftHMax.Tag = "XC";
            this.ntbDataDiffTstLeftHMax.Text = "20";
            this.ntbDataDiffTstLeftHMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftHMax.B(20L);
            this.ntbDataDiffTstLeftHMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstRightHMin.k_ = 0L;
            this.ntbDataDiffTstRightHMin.l_ = 0L;
            this.ntbDataDiffTstRightHMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstRightHMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstRightHMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstRightHMin.A("X4");
            this.ntbDataDiffTstRightHMin.a(true);
            this.ntbDataDiffTstRightHMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstRightHMin.A(true);
            this.ntbDataDiffTstRightHMin.Location = new Point(0x201, 14);
            this.ntbDataDiffTstRightHMin.Margin = new Padding(2);
            this.ntbDataDiffTstRightHMin.Name = "ntbDataDiffTstRightHMin";
            this.ntbDataDiffTstRightHMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstRightHMin.TabIndex = 9;
            this.ntbDataDiffTstRightHMin.TabStop = false;
            this.ntbDataDiffTstRightHMin.Tag = "XC";
            this.ntbDataDiffTstRightHMin.Text = "-20";
            this.ntbDataDiffTstRightHMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstRightHMin.B(-20L);
            this.ntbDataDiffTstRightHMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstRightHMax.k_ = 0L;
            this.ntbDataDiffTstRightHMax.l_ = 0L;
            this.ntbDataDiffTstRightHMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstRightHMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstRightHMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstRightHMax.A("X4");
            this.ntbDataDiffTstRightHMax.a(true);
            this.ntbDataDiffTstRightHMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstRightHMax.A(true);
            this.ntbDataDiffTstRightHMax.Location = new Point(0x22d, 14);
            this.ntbDataDiffTstRightHMax.Margin = new Padding(2);
            this.ntbDataDiffTstRightHMax.Name = "ntbDataDiffTstRightHMax";
            this.ntbDataDiffTstRightHMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstRightHMax.TabIndex = 9;
            this.ntbDataDiffTstRightHMax.TabStop = false;
            this.ntbDataDiffTstRightHMax.Tag = "XC";
            this.ntbDataDiffTstRightHMax.Text = "20";
            this.ntbDataDiffTstRightHMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstRightHMax.B(20L);
            this.ntbDataDiffTstRightHMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstInnerVMin.k_ = 0L;
            this.ntbDataDiffTstInnerVMin.l_ = 0L;
            this.ntbDataDiffTstInnerVMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstInnerVMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstInnerVMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstInnerVMin.A("X4");
            this.ntbDataDiffTstInnerVMin.a(true);
            this.ntbDataDiffTstInnerVMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstInnerVMin.A(true);
            this.ntbDataDiffTstInnerVMin.Location = new Point(0x20, 0x38);
            this.ntbDataDiffTstInnerVMin.Margin = new Padding(2);
            this.ntbDataDiffTstInnerVMin.Name = "ntbDataDiffTstInnerVMin";
            this.ntbDataDiffTstInnerVMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstInnerVMin.TabIndex = 9;
            this.ntbDataDiffTstInnerVMin.TabStop = false;
            this.ntbDataDiffTstInnerVMin.Tag = "XC";
            this.ntbDataDiffTstInnerVMin.Text = "-20";
            this.ntbDataDiffTstInnerVMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerVMin.B(-20L);
            this.ntbDataDiffTstInnerVMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstInnerVMax.k_ = 0L;
            this.ntbDataDiffTstInnerVMax.l_ = 0L;
            this.ntbDataDiffTstInnerVMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstInnerVMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstInnerVMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstInnerVMax.A("X4");
            this.ntbDataDiffTstInnerVMax.a(true);
            this.ntbDataDiffTstInnerVMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstInnerVMax.A(true);
            this.ntbDataDiffTstInnerVMax.Location = new Point(0x4c, 0x38);
            this.ntbDataDiffTstInnerVMax.Margin = new Padding(2);
            this.ntbDataDiffTstInnerVMax.Name = "ntbDataDiffTstInnerVMax";
            this.ntbDataDiffTstInnerVMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstInnerVMax.TabIndex = 9;
            this.ntbDataDiffTstInnerVMax.TabStop = false;
            this.ntbDataDiffTstInnerVMax.Tag = "XC";
            this.ntbDataDiffTstInnerVMax.Text = "20";
            this.ntbDataDiffTstInnerVMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstInnerVMax.B(20L);
            this.ntbDataDiffTstInnerVMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstTopVMin.k_ = 0L;
            this.ntbDataDiffTstTopVMin.l_ = 0L;
            this.ntbDataDiffTstTopVMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstTopVMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstTopVMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstTopVMin.A("X4");
            this.ntbDataDiffTstTopVMin.a(true);
            this.ntbDataDiffTstTopVMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstTopVMin.A(true);
            this.ntbDataDiffTstTopVMin.Location = new Point(0x9c, 0x38);
            this.ntbDataDiffTstTopVMin.Margin = new Padding(2);
            this.ntbDataDiffTstTopVMin.Name = "ntbDataDiffTstTopVMin";
            this.ntbDataDiffTstTopVMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstTopVMin.TabIndex = 0x14;
            this.ntbDataDiffTstTopVMin.TabStop = false;
            this.ntbDataDiffTstTopVMin.Tag = "XC";
            this.ntbDataDiffTstTopVMin.Text = "-20";
            this.ntbDataDiffTstTopVMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstTopVMin.B(-20L);
            this.ntbDataDiffTstTopVMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstTopVMax.k_ = 0L;
            this.ntbDataDiffTstTopVMax.l_ = 0L;
            this.ntbDataDiffTstTopVMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstTopVMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstTopVMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstTopVMax.A("X4");
            this.ntbDataDiffTstTopVMax.a(true);
            this.ntbDataDiffTstTopVMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstTopVMax.A(true);
            this.ntbDataDiffTstTopVMax.Location = new Point(200, 0x38);
            this.ntbDataDiffTstTopVMax.Margin = new Padding(2);
            this.ntbDataDiffTstTopVMax.Name = "ntbDataDiffTstTopVMax";
            this.ntbDataDiffTstTopVMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstTopVMax.TabIndex = 0x14;
            this.ntbDataDiffTstTopVMax.TabStop = false;
            this.ntbDataDiffTstTopVMax.Tag = "XC";
            this.ntbDataDiffTstTopVMax.Text = "20";
            this.ntbDataDiffTstTopVMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstTopVMax.B(20L);
            this.ntbDataDiffTstTopVMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstBottomVMin.k_ = 0L;
            this.ntbDataDiffTstBottomVMin.l_ = 0L;
            this.ntbDataDiffTstBottomVMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstBottomVMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstBottomVMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstBottomVMin.A("X4");
            this.ntbDataDiffTstBottomVMin.a(true);
            this.ntbDataDiffTstBottomVMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstBottomVMin.A(true);
            this.ntbDataDiffTstBottomVMin.Location = new Point(0x119, 0x38);
            this.ntbDataDiffTstBottomVMin.Margin = new Padding(2);
            this.ntbDataDiffTstBottomVMin.Name = "ntbDataDiffTstBottomVMin";
            this.ntbDataDiffTstBottomVMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstBottomVMin.TabIndex = 0x16;
            this.ntbDataDiffTstBottomVMin.TabStop = false;
            this.ntbDataDiffTstBottomVMin.Tag = "XC";
            this.ntbDataDiffTstBottomVMin.Text = "-20";
            this.ntbDataDiffTstBottomVMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomVMin.B(-20L);
            this.ntbDataDiffTstBottomVMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstBottomVMax.k_ = 0L;
            this.ntbDataDiffTstBottomVMax.l_ = 0L;
            this.ntbDataDiffTstBottomVMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstBottomVMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstBottomVMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstBottomVMax.A("X4");
            this.ntbDataDiffTstBottomVMax.a(true);
            this.ntbDataDiffTstBottomVMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstBottomVMax.A(true);
            this.ntbDataDiffTstBottomVMax.Location = new Point(0x145, 0x38);
            this.ntbDataDiffTstBottomVMax.Margin = new Padding(2);
            this.ntbDataDiffTstBottomVMax.Name = "ntbDataDiffTstBottomVMax";
            this.ntbDataDiffTstBottomVMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstBottomVMax.TabIndex = 0x16;
            this.ntbDataDiffTstBottomVMax.TabStop = false;
            this.ntbDataDiffTstBottomVMax.Tag = "XC";
            this.ntbDataDiffTstBottomVMax.Text = "20";
            this.ntbDataDiffTstBottomVMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstBottomVMax.B(20L);
            this.ntbDataDiffTstBottomVMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstLeftVMin.k_ = 0L;
            this.ntbDataDiffTstLeftVMin.l_ = 0L;
            this.ntbDataDiffTstLeftVMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstLeftVMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstLeftVMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstLeftVMin.A("X4");
            this.ntbDataDiffTstLeftVMin.a(true);
            this.ntbDataDiffTstLeftVMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstLeftVMin.A(true);
            this.ntbDataDiffTstLeftVMin.Location = new Point(0x18d, 0x38);
            this.ntbDataDiffTstLeftVMin.Margin = new Padding(2);
            this.ntbDataDiffTstLeftVMin.Name = "ntbDataDiffTstLeftVMin";
            this.ntbDataDiffTstLeftVMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstLeftVMin.TabIndex = 0x18;
            this.ntbDataDiffTstLeftVMin.TabStop = false;
            this.ntbDataDiffTstLeftVMin.Tag = "XC";
            this.ntbDataDiffTstLeftVMin.Text = "-20";
            this.ntbDataDiffTstLeftVMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftVMin.B(-20L);
            this.ntbDataDiffTstLeftVMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstLeftVMax.k_ = 0L;
            this.ntbDataDiffTstLeftVMax.l_ = 0L;
            this.ntbDataDiffTstLeftVMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstLeftVMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstLeftVMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstLeftVMax.A("X4");
            this.ntbDataDiffTstLeftVMax.a(true);
            this.ntbDataDiffTstLeftVMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstLeftVMax.A(true);
            this.ntbDataDiffTstLeftVMax.Location = new Point(0x1b9, 0x38);
            this.ntbDataDiffTstLeftVMax.Margin = new Padding(2);
            this.ntbDataDiffTstLeftVMax.Name = "ntbDataDiffTstLeftVMax";
            this.ntbDataDiffTstLeftVMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstLeftVMax.TabIndex = 0x18;
            this.ntbDataDiffTstLeftVMax.TabStop = false;
            this.ntbDataDiffTstLeftVMax.Tag = "XC";
            this.ntbDataDiffTstLeftVMax.Text = "20";
            this.ntbDataDiffTstLeftVMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstLeftVMax.B(20L);
            this.ntbDataDiffTstLeftVMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstRightVMin.k_ = 0L;
            this.ntbDataDiffTstRightVMin.l_ = 0L;
            this.ntbDataDiffTstRightVMin.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstRightVMin.a(ValueBox.bx.a);
            this.ntbDataDiffTstRightVMin.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstRightVMin.A("X4");
            this.ntbDataDiffTstRightVMin.a(true);
            this.ntbDataDiffTstRightVMin.A(ValueBox.bx.b);
            this.ntbDataDiffTstRightVMin.A(true);
            this.ntbDataDiffTstRightVMin.Location = new Point(0x201, 0x38);
            this.ntbDataDiffTstRightVMin.Margin = new Padding(2);
            this.ntbDataDiffTstRightVMin.Name = "ntbDataDiffTstRightVMin";
            this.ntbDataDiffTstRightVMin.Size = new Size(40, 0x15);
            this.ntbDataDiffTstRightVMin.TabIndex = 0x1a;
            this.ntbDataDiffTstRightVMin.TabStop = false;
            this.ntbDataDiffTstRightVMin.Tag = "XC";
            this.ntbDataDiffTstRightVMin.Text = "-20";
            this.ntbDataDiffTstRightVMin.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstRightVMin.B(-20L);
            this.ntbDataDiffTstRightVMin.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.ntbDataDiffTstRightVMax.k_ = 0L;
            this.ntbDataDiffTstRightVMax.l_ = 0L;
            this.ntbDataDiffTstRightVMax.Anchor = AnchorStyles.Left;
            this.ntbDataDiffTstRightVMax.a(ValueBox.bx.a);
            this.ntbDataDiffTstRightVMax.Font = new Font("Tahoma", 8.25f);
            this.ntbDataDiffTstRightVMax.A("X4");
            this.ntbDataDiffTstRightVMax.a(true);
            this.ntbDataDiffTstRightVMax.A(ValueBox.bx.b);
            this.ntbDataDiffTstRightVMax.A(true);
            this.ntbDataDiffTstRightVMax.Location = new Point(0x22d, 0x38);
            this.ntbDataDiffTstRightVMax.Margin = new Padding(2);
            this.ntbDataDiffTstRightVMax.Name = "ntbDataDiffTstRightVMax";
            this.ntbDataDiffTstRightVMax.Size = new Size(40, 0x15);
            this.ntbDataDiffTstRightVMax.TabIndex = 0x1a;
            this.ntbDataDiffTstRightVMax.TabStop = false;
            this.ntbDataDiffTstRightVMax.Tag = "XC";
            this.ntbDataDiffTstRightVMax.Text = "20";
            this.ntbDataDiffTstRightVMax.TextAlign = HorizontalAlignment.Center;
            this.ntbDataDiffTstRightVMax.B(20L);
            this.ntbDataDiffTstRightVMax.TextChanged += new EventHandler(this.ThresholdTextChanged);
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.tableLayoutPanel2);
            base.Name = "UserControlSinglePointTestV2";
            base.Size = new Size(613, 127);
            Load += new EventHandler(this.OnPanelLoad);
            this.tlpSinglePointTst.ResumeLayout(false);
            this.tlpSinglePointTst.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
