/*
 * Edits an analog front-end configuration through WinForms controls. The constructor builds a
 * FrontendSettings object from a fixed starting record and keeps its Timing object in burstConfig.
 * It binds the hex boxes, the gain combo and the timing boxes to those two objects, so user edits
 * flow into them, and the Burst and Charge Transfer labels are recomputed from the timing boxes.
 * ApplyConfig and ApplyVcd push values in from outside, and both remember their input so the Load
 * handler can apply it again once the control is shown. TouchFrontendConfig reads the state back
 * as a record, and GetName turns it into text unless the device-default box is ticked.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace CheckFramework
{
    internal partial class UserControlTouchFrontendConfig0032 : UserControl, Common.IConfigNamer
    {
        /// <summary>
        /// Builds a new record from configs on every read, so it reflects whatever the bindings and
        /// change handlers have written into configs so far.
        /// </summary>
        public Hardware.Layouts.InfoRecord TouchFrontendConfig
        {
            get
            {
                return configs.ToRecord();
            }
        }

        /// <summary>
        /// The numericUpDownVcd binding created at the end of the constructor finds this property
        /// by its name "Vcd", so renaming it breaks that binding without any compile error.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public byte Vcd { get { return vcd; } set { vcd = value; } }

        /// <summary>
        /// Setting this raises CheckedChanged, which enables or disables the editing controls to
        /// match.
        /// </summary>
        public bool UseDefaultConfig
        {
            get
            {
                return checkBoxUseDeviceDefaultConfig.Checked;
            }
            set
            {
                checkBoxUseDeviceDefaultConfig.Checked = value;
            }
        }

        /// <summary>
        /// Holds the fixed starting record the constructor creates; only the constructor assigns it
        /// through the private setter.
        /// </summary>
        public Hardware.Layouts.InfoRecord TouchFrontendConfigInSettings { get { return configInSettings; } private set { configInSettings = value; } }

        public UserControlTouchFrontendConfig0032()
        {
            // Set before InitializeComponent so the Vcd binding added at the end of the
            // constructor reads 0x20 (32), which is also the designer's maximum for
            // numericUpDownVcd.
            vcd = 0x20;
            // m_vcd is the value the Load handler re-applies through ApplyVcd, so it starts equal
            // to vcd.
            m_vcd = vcd;

            // All controls must exist before any of the setup below touches them.
            this.InitializeComponent();
            Hardware.Layouts.InfoRecord config = new Hardware.Layouts.InfoRecord(4, 4, 0, 80, 1, 8, 32, 2);
            this.TouchFrontendConfigInSettings = config;
            configs = new Foundation.FrontendSettings(config);
            // The timing bindings and the burst/edge combo handler write into this object, and
            // every cycle/time conversion in this class goes through it.
            burstConfig = configs.Timing;
            // The editors sit inside panelOther, not directly in this.Controls. The timing boxes
            // sit inside the table layout, so they are hooked in the next loop.
            foreach (object control in this.panelOther.Controls)
            {
                // Only NumericUpDown and ComboBox children are hooked; labels in the panel ignore
                // the wheel anyway.
                if (control is NumericUpDown)
                {
                    (control as NumericUpDown).MouseWheel += this.Control_MouseWheel;
                }

                if (control is ComboBox)
                {
                    (control as ComboBox).MouseWheel += this.Control_MouseWheel;
                }
            }
            // The timing table holds labels and NumericUpDowns only, so only the boxes need the
            // hook.
            foreach (object control in tableLayoutPanelTimings.Controls)
            {
                if (control is NumericUpDown)
                {
                    (control as NumericUpDown).MouseWheel += this.Control_MouseWheel;
                }
            }

            //==================================================
            // Burst & Edge
            this.comboBoxBurstEdgeModes.Items.Clear();
            // The combo is filled before any selection is made; ApplyConfig later matches its
            // items by display text with FindStringExact.
            comboBoxBurstEdgeModes.Items.AddRange(Foundation.FrontendSettings.BuildPatternList(true));

            // Looks up the list entry that matches the starting record's burst count, edge count
            // and filter type.
            Foundation.BurstPattern selectedBurstEdgeMode = Foundation.FrontendSettings.FindPattern(burstConfig.NumBursts,
                burstConfig.NumEdges,
                burstConfig.FilterType);
            // Setting SelectedItem or SelectedIndex raises SelectedIndexChanged, which copies the
            // pattern into burstConfig and recomputes the burst label from the timing boxes'
            // current designer values.
            if (selectedBurstEdgeMode != null)
            {
                this.comboBoxBurstEdgeModes.SelectedItem = selectedBurstEdgeMode;
            }
            else
            {
                // Falls back to the first pattern when the record's combination is not in the
                // list.
                this.comboBoxBurstEdgeModes.SelectedIndex = 0;
            }

            //==================================================
            // CSA_CFB
            this.hexNumericUpDownCSA_CFB.Minimum = 0;
            // 0x3f (63) caps CSA_CFB at six bits, so the byte cast in CsaCfbChanged cannot
            // overflow.
            this.hexNumericUpDownCSA_CFB.Maximum = 0x3f;
            this.hexNumericUpDownCSA_CFB.Increment = 1;
            // With OnPropertyChanged, each change of Value is written straight to configs.CsaCfb
            // rather than on losing focus; CsaCfbChanged also writes the same value.
            Binding binding = new Binding("Value", configs, "CsaCfb", true, DataSourceUpdateMode.OnPropertyChanged);
            hexNumericUpDownCSA_CFB.DataBindings.Add(binding);
            hexNumericUpDownCSA_CFB.ValueChanged += CsaCfbChanged;

            //==================================================
            // CSA_LPF
            this.hexNumericUpDownCSA_LPF.Minimum = 0x00;
            // 0x7f (127) caps CSA_LPF at seven bits, within the byte cast in CsaLpfChanged.
            this.hexNumericUpDownCSA_LPF.Maximum = 0x7f;
            this.hexNumericUpDownCSA_LPF.Increment = 1;
            binding = new Binding("Value", configs, "CsaLpf", true, DataSourceUpdateMode.OnPropertyChanged);
            this.hexNumericUpDownCSA_LPF.DataBindings.Add(binding);
            this.hexNumericUpDownCSA_LPF.ValueChanged += CsaLpfChanged;

            //==================================================
            // TCOP GAIN
            this.hexNumericUpDownTcopGain.Minimum = 0;
            // 65535 is the largest value the ushort cast in TcopGainChanged can hold.
            this.hexNumericUpDownTcopGain.Maximum = 65535;
            this.hexNumericUpDownTcopGain.Increment = 1;
            binding = new Binding("Value", configs, "TCopGain", true, DataSourceUpdateMode.OnPropertyChanged);
            this.hexNumericUpDownTcopGain.DataBindings.Add(binding);
            // Forces the gain to 256 whatever the starting record held, and through the binding
            // writes 256 back into configs; the handler is attached afterwards, so this does not
            // refresh labelTCopGainNumber, whose designer text "1.000" already matches 256.
            this.hexNumericUpDownTcopGain.Value = 256;
            hexNumericUpDownTcopGain.ValueChanged += this.TcopGainChanged;

            //==================================================
            // SH GAIN
            this.comboBoxSHGain.Items.Clear();
            // The combo is filled before selecting; assigning SelectedItem raises
            // comboBoxShGain_SelectedIndexChanged, which writes the step's Code back into
            // configs.ShGain.
            this.comboBoxSHGain.Items.AddRange(Foundation.FrontendSettings.BoxedGainTable());
            Foundation.GainStep selectedGain = Foundation.FrontendSettings.FindGainStep(configs.ShGain);
            this.comboBoxSHGain.SelectedItem = selectedGain;

            //==================================================
            // Timings
            this.numericUpDownINIT.DecimalPlaces = 4;
            // Four decimal places so that a one-cycle increment is not rounded away on display.
            this.numericUpDownCSA_RESET.DecimalPlaces = 4;
            this.numericUpDownCSA_INIT.DecimalPlaces = 4;
            this.numericUpDownCDOE_DELAY.DecimalPlaces = 4;
            this.numericUpDownINJ.DecimalPlaces = 4;
            // Ranges are set before the bindings below because assigning a NumericUpDown Value
            // outside Minimum..Maximum throws, and the bindings push converted values into these
            // boxes.
            this.numericUpDownINIT.Minimum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.InitRange.Minimum, 0.000001);
            this.numericUpDownCSA_RESET.Minimum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.CsaResetRange.Minimum, 0.000001);
            this.numericUpDownCSA_INIT.Minimum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.CsaInitRange.Minimum, 0.000001);
            this.numericUpDownCDOE_DELAY.Minimum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.CdoeDelayRange.Minimum, 0.000001);
            this.numericUpDownINJ.Minimum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.InjRange.Minimum, 0.000001);

            this.numericUpDownINIT.Maximum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.InitRange.Maximum, 0.000001);
            this.numericUpDownCSA_RESET.Maximum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.CsaResetRange.Maximum, 0.000001);
            this.numericUpDownCSA_INIT.Maximum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.CsaInitRange.Maximum, 0.000001);
            this.numericUpDownCDOE_DELAY.Maximum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.CdoeDelayRange.Maximum, 0.000001);
            this.numericUpDownINJ.Maximum = (decimal)burstConfig.CyclesToSeconds(Foundation.MstconConfig.InjRange.Maximum, 0.000001);

            // One cycle per arrow click, so every value reached by the arrows is a whole number of
            // cycles.
            this.numericUpDownINIT.Increment = (decimal)burstConfig.CyclesToSeconds(1, 0.000001);
            this.numericUpDownCSA_RESET.Increment = (decimal)burstConfig.CyclesToSeconds(1, 0.000001);
            this.numericUpDownCSA_INIT.Increment = (decimal)burstConfig.CyclesToSeconds(1, 0.000001);
            this.numericUpDownCDOE_DELAY.Increment = (decimal)burstConfig.CyclesToSeconds(1, 0.000001);
            this.numericUpDownINJ.Increment = (decimal)burstConfig.CyclesToSeconds(1, 0.000001);

            //INIT
            binding = new Binding("Value", burstConfig, "Init", true, DataSourceUpdateMode.OnPropertyChanged);
            // Format converts the int cycle count from burstConfig into a decimal time for the
            // box; Parse converts the edited time back to cycles before it is stored.
            binding.Format += ConvertIntStampsToFloatUnitAndShowToUI;
            binding.Parse += ConvertFloatUnitToIntStampsAndSaveToConfig;
            this.numericUpDownINIT.DataBindings.Add(binding);

            //CSA_INIT
            binding = new Binding("Value", burstConfig, "CsaInit", true, DataSourceUpdateMode.OnPropertyChanged);
            binding.Format += ConvertIntStampsToFloatUnitAndShowToUI;
            binding.Parse += ConvertFloatUnitToIntStampsAndSaveToConfig;
            this.numericUpDownCSA_INIT.DataBindings.Add(binding);

            //CSA_RESET
            binding = new Binding("Value", burstConfig, "CsaReset", true, DataSourceUpdateMode.OnPropertyChanged);
            binding.Format += ConvertIntStampsToFloatUnitAndShowToUI;
            binding.Parse += ConvertFloatUnitToIntStampsAndSaveToConfig;
            this.numericUpDownCSA_RESET.DataBindings.Add(binding);

            //CDOE_DELAY
            binding = new Binding("Value", burstConfig, "CDOEDelay", true, DataSourceUpdateMode.OnPropertyChanged);
            binding.Format += ConvertIntStampsToFloatUnitAndShowToUI;
            binding.Parse += ConvertFloatUnitToIntStampsAndSaveToConfig;
            this.numericUpDownCDOE_DELAY.DataBindings.Add(binding);

            //INJ
            binding = new Binding("Value", burstConfig, "Inj", true, DataSourceUpdateMode.OnPropertyChanged);
            binding.Format += ConvertIntStampsToFloatUnitAndShowToUI;
            binding.Parse += ConvertFloatUnitToIntStampsAndSaveToConfig;
            this.numericUpDownINJ.DataBindings.Add(binding);

            //Burst && TransferCharge
            this.labelBurstTimeValue.Text = burstConfig.CyclesToSeconds(burstConfig.BurstCycles(), 0.000001).ToString();
            this.labelChargeTransferTime.Text = burstConfig.CyclesToSeconds(burstConfig.InjWindow(), 0.000001).ToString();

            // Attached only after all bindings exist, so loading the bound values does not
            // recompute the labels half-way through setup.
            this.numericUpDownINIT.ValueChanged += this.TimingChanged;
            this.numericUpDownCSA_RESET.ValueChanged += this.TimingChanged;
            this.numericUpDownCSA_INIT.ValueChanged += this.TimingChanged;
            this.numericUpDownCDOE_DELAY.ValueChanged += this.TimingChanged;
            this.numericUpDownINJ.ValueChanged += this.TimingChanged;

            //==================================================
            // Vcd
            binding = new Binding("Value", this, "Vcd", true, DataSourceUpdateMode.OnPropertyChanged);
            this.numericUpDownVcd.DataBindings.Add(binding);
        }

        /// <summary>
        /// Applies a record to every editor and returns false if it cannot; the clone is stored
        /// first, even when false is returned, so the Load handler applies it again later.
        /// </summary>
        public bool ApplyConfig(Hardware.Layouts.InfoRecord n)
        {
            this.cachedConfig = n.Clone();
            try
            {
                // A separate settings object decodes n so its fields can be read without touching
                // configs until the pattern check passes.
                Foundation.FrontendSettings cfbg = new Foundation.FrontendSettings(n);
                if (cfbg == null || cfbg.Timing == null)
                {
                    return false;
                }
                else
                {
                    // Rejects records whose burst/edge/filter combination has no entry in the
                    // combo, comparing by display text, before anything is changed.
                    if (this.comboBoxBurstEdgeModes.FindStringExact(new Foundation.BurstPattern(cfbg.Timing.NumBursts, cfbg.Timing.NumEdges, cfbg.Timing.FilterType).ToString()) < 0)
                    {
                        return false;
                    }
                    // After this, each control assignment below also writes back into configs
                    // through its binding or ValueChanged handler.
                    this.configs.ApplyRecord(n);
                    this.hexNumericUpDownCSA_LPF.Value = cfbg.CsaLpf;
                    this.hexNumericUpDownCSA_CFB.Value = cfbg.CsaCfb;
                    // Assigning Value throws if a decoded value lies outside the box's range; the
                    // catch then returns false, and the earlier assignments are not undone.
                    this.hexNumericUpDownTcopGain.Value = cfbg.TCopGain;

                    // Cycles are turned into box values with burstConfig's conversion, and the
                    // Parse handler turns them back into cycles when the binding writes them.
                    this.numericUpDownINIT.Value = (decimal)burstConfig.CyclesToSeconds(cfbg.Timing.Init, 0.000001);
                    this.numericUpDownCSA_INIT.Value = (decimal)burstConfig.CyclesToSeconds(cfbg.Timing.CsaInit, 0.000001);
                    this.numericUpDownCSA_RESET.Value = (decimal)burstConfig.CyclesToSeconds(cfbg.Timing.CsaReset, 0.000001);
                    this.numericUpDownCDOE_DELAY.Value = (decimal)burstConfig.CyclesToSeconds(cfbg.Timing.CDOEDelay, 0.000001);
                    this.numericUpDownINJ.Value = (decimal)burstConfig.CyclesToSeconds(cfbg.Timing.Inj, 0.000001);

                    var config = new Foundation.BurstPattern(cfbg.Timing.NumBursts, cfbg.Timing.NumEdges, cfbg.Timing.FilterType);
                    // Selected after the timings so the SelectedIndexChanged handler computes the
                    // burst time from the new timing values.
                    this.comboBoxBurstEdgeModes.SelectedIndex = this.comboBoxBurstEdgeModes.FindStringExact(config.ToString());

                    Foundation.GainStep cS = Foundation.FrontendSettings.FindGainStep(cfbg.ShGain);
                    this.comboBoxSHGain.SelectedIndex = this.comboBoxSHGain.FindStringExact(cS.ToString());

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// n must lie within the box's designer range of 5 to 32, or assigning Value throws; there
        /// is no catch here, and m_vcd is stored first so Load re-applies it.
        /// </summary>
        public bool ApplyVcd(byte n)
        {
            this.m_vcd = n;
            this.Vcd = n;
            this.numericUpDownVcd.Value = (decimal)n;
            return true;
        }

        /// <summary>
        /// Returns false instead of throwing when configs cannot produce a record.
        /// </summary>
        bool TryGetConfig(ref Hardware.Layouts.InfoRecord n)
        {
            try
            {
                n = configs.ToRecord();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Marking the wheel event handled stops scrolling over a box or combo from changing its
        /// value.
        /// </summary>
        private void Control_MouseWheel(object sender, MouseEventArgs e)
        {
            (e as global::System.Windows.Forms.HandledMouseEventArgs).Handled = true;
        }

        /// <summary>
        /// Re-applies any config and Vcd passed in before the control was shown, then runs the
        /// checkbox handler with null arguments to set the enabled state from the current Checked
        /// value.
        /// </summary>
        void UserControlTouchFrontendConfig_Load(object sender, EventArgs e)
        {
            if (cachedConfig != null)
            {
                this.ApplyConfig(cachedConfig);
            }
            this.ApplyVcd(m_vcd);
            this.checkBoxUseDeviceDefaultConfig_CheckedChanged(null, null);
        }

        void CsaLpfChanged(object sender, EventArgs e)
        {
            // The box maximum of 0x7f keeps the byte cast in range.
            this.configs.CsaLpf = (byte)this.hexNumericUpDownCSA_LPF.Value;
        }

        void CsaCfbChanged(object sender, EventArgs e)
        {
            this.configs.CsaCfb = (byte)this.hexNumericUpDownCSA_CFB.Value;
        }

        void TcopGainChanged(object sender, EventArgs e)
        {
            // Shows the gain as a multiple of 256, rounded to three places: 384 gives 1.5 and 256
            // gives 1.
            labelTCopGainNumber.Text = Math.Round(((double)this.hexNumericUpDownTcopGain.Value / 256.0), 3).ToString();
            this.configs.TCopGain = (ushort)this.hexNumericUpDownTcopGain.Value;
        }

        /// <summary>
        /// Runs when the binding moves a value to the box; the conversion applies only when a
        /// decimal is wanted, otherwise the value passes through unchanged. The source property
        /// must hold an int, or the unboxing cast throws.
        /// </summary>
        void ConvertIntStampsToFloatUnitAndShowToUI(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(decimal))
            {
                double result = this.burstConfig.CyclesToSeconds((int)e.Value, 0.000001);
                e.Value = (decimal)result;
            }
        }

        /// <summary>
        /// Runs when the box's value is written back to the source; only int targets are converted,
        /// using the same 0.000001 scale as the display side so the two conversions stay
        /// consistent.
        /// </summary>
        void ConvertFloatUnitToIntStampsAndSaveToConfig(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(int))
            {
                int result = this.burstConfig.SecondsToCycles((double)(decimal)e.Value, 0.000001);
                e.Value = result;
            }
        }

        /// <summary>
        /// Fires for any of the five timing boxes; both labels are recomputed because INJ feeds
        /// both results.
        /// </summary>
        void TimingChanged(object sender, EventArgs e)
        {
            this.UpdateBurstTime();
            this.UpdateChargeTransferTime();
        }

        void UpdateBurstTime()
        {
            Foundation.BurstPattern mode = this.comboBoxBurstEdgeModes.SelectedItem as Foundation.BurstPattern;
            // Each box is converted back to cycles and combined with AdcTotal and the selected
            // pattern's edge count; CDOE_DELAY does not enter this sum.
            int burst = Foundation.MstconConfig.SumTiming(this.burstConfig.SecondsToCycles((double)this.numericUpDownINIT.Value, 0.000001),
                this.burstConfig.AdcTotal(),
                this.burstConfig.SecondsToCycles((double)this.numericUpDownCSA_RESET.Value, 0.000001),
                this.burstConfig.SecondsToCycles((double)this.numericUpDownCSA_INIT.Value, 0.000001),
                this.burstConfig.SecondsToCycles((double)this.numericUpDownINJ.Value, 0.000001),
                mode.Edges);
            double bt = this.burstConfig.CyclesToSeconds(burst, 0.000001);
            this.labelBurstTimeValue.Text = bt.ToString();
        }

        void UpdateChargeTransferTime()
        {
            // INJ cycles are passed first and CDOE_DELAY cycles second; swapping the arguments
            // changes the result.
            int f = Foundation.MstconConfig.Difference(this.burstConfig.SecondsToCycles((double)this.numericUpDownINJ.Value, 0.000001), this.burstConfig.SecondsToCycles((double)this.numericUpDownCDOE_DELAY.Value, 0.000001));
            double d = this.burstConfig.CyclesToSeconds(f, 0.000001);
            this.labelChargeTransferTime.Text = d.ToString();
        }

        private void comboBoxBurstEdgeModes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Copies the chosen pattern into burstConfig, then refreshes only the burst label,
            // since the charge transfer label does not depend on the pattern.
            Foundation.BurstPattern selectedmode = this.comboBoxBurstEdgeModes.SelectedItem as Foundation.BurstPattern;
            this.burstConfig.NumBursts = selectedmode.Bursts;
            this.burstConfig.NumEdges = selectedmode.Edges;
            this.burstConfig.FilterType = selectedmode.Polarity;
            this.UpdateBurstTime();
        }

        private void comboBoxShGain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the selected step's Code in configs.
            this.configs.ShGain = (this.comboBoxSHGain.SelectedItem as Foundation.GainStep).Code;
        }

        /// <summary>
        /// Returns an empty string when device defaults are used; otherwise a multi-line summary
        /// ending in a blank line. Values print in decimal, not the boxes' hex format, so a CSA_LPF
        /// of 0x7F appears as 127.
        /// </summary>
        public string GetName()
        {
            if (checkBoxUseDeviceDefaultConfig.Checked)
            {
                return "";
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("## Use Customer Config");
            sb.AppendLine(comboBoxBurstEdgeModes.SelectedItem.ToString());
            sb.AppendLine(string.Format("CSA_LPF: {0}", hexNumericUpDownCSA_LPF.Value));
            sb.AppendLine(string.Format("CSA_CFB: {0}", hexNumericUpDownCSA_CFB.Value));
            sb.AppendLine("SHGain: " + comboBoxSHGain.SelectedItem.ToString());
            sb.AppendLine(string.Format("Digital Gain: {0}", hexNumericUpDownTcopGain.Value));
            sb.AppendLine(string.Format("INIT: {0}", numericUpDownINIT.Value));
            sb.AppendLine(string.Format("CSA_REST: {0}", numericUpDownCSA_RESET.Value));
            sb.AppendLine(string.Format("CSA_INIT: {0}", numericUpDownCSA_INIT.Value));
            sb.AppendLine(string.Format("CDOE_DELAY: {0}", numericUpDownCDOE_DELAY.Value));
            sb.AppendLine(string.Format("INJ: {0}", numericUpDownINJ.Value));
            sb.AppendLine(string.Format("Vcd: {0}", numericUpDownVcd.Value));
            sb.AppendLine("");
            return sb.ToString();
        }

        /// <summary>
        /// The checkbox itself sits outside both containers, so it stays usable after everything
        /// else is disabled.
        /// </summary>
        private void checkBoxUseDeviceDefaultConfig_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxUseDeviceDefaultConfig.Checked)
            {
                // Disabling the group box also disables every timing box and label inside it.
                this.groupBoxTimings.Enabled = false;

                // panelOther stays enabled while each of its children is switched off
                // individually.
                this.SetEnabledAllControlsOfPanel(panelOther, false);
            }
            else
            {
                this.groupBoxTimings.Enabled = true;
                this.SetEnabledAllControlsOfPanel(panelOther, true);
            }
        }

        /// <summary>
        /// Acts only on the panel's direct children; controls nested in a child container follow
        /// that child's Enabled value.
        /// </summary>
        private void SetEnabledAllControlsOfPanel(Panel panel, bool enabled)
        {
            foreach (object c in panel.Controls)
            {
                ((Control)c).Enabled = enabled;
            }
        }

        /// <summary>
        /// Backing field of the bound Vcd property.
        /// </summary>
        private byte vcd;

        private Foundation.FrontendSettings configs;

        /// <summary>
        /// Obtained from configs.Timing in the constructor; every cycle/time conversion in this
        /// class uses it.
        /// </summary>
        private Foundation.MstconConfig burstConfig;

        /// <summary>
        /// Backing field of TouchFrontendConfigInSettings.
        /// </summary>
        private Hardware.Layouts.InfoRecord configInSettings;

        /// <summary>
        /// Null until ApplyConfig runs; the Load handler re-applies it when it is set.
        /// </summary>
        private Hardware.Layouts.InfoRecord cachedConfig;

        /// <summary>
        /// Last value given to ApplyVcd, or 0x20 from the constructor; the Load handler passes it
        /// back to ApplyVcd.
        /// </summary>
        private byte m_vcd;

        private System.Windows.Forms.Label labelTCopGainNumber;

        private Common.HexNumericUpDown hexNumericUpDownCSA_CFB;

        private System.Windows.Forms.GroupBox groupBoxTimings;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTimings;

        private System.Windows.Forms.Label labelINIT;

        private System.Windows.Forms.Label labelCSA_RESET;

        private System.Windows.Forms.NumericUpDown numericUpDownCSA_INIT;

        private System.Windows.Forms.NumericUpDown numericUpDownCSA_RESET;

        private System.Windows.Forms.Label labelCSA_INIT;

        private System.Windows.Forms.NumericUpDown numericUpDownINIT;

        private System.Windows.Forms.Label labelCDOE_DELAY;

        private System.Windows.Forms.NumericUpDown numericUpDownCDOE_DELAY;

        private System.Windows.Forms.Label labelINJ;

        private System.Windows.Forms.NumericUpDown numericUpDownINJ;

        private System.Windows.Forms.Label labelBurstTime;

        private System.Windows.Forms.Label labelBurstTimeValue;

        private System.Windows.Forms.Label labelChargeTransfer;

        private System.Windows.Forms.Label labelChargeTransferTime;

        private Common.HexNumericUpDown hexNumericUpDownCSA_LPF;

        private Common.HexNumericUpDown hexNumericUpDownTcopGain;

        private System.Windows.Forms.Label labelTCopGain;

        private System.Windows.Forms.ComboBox comboBoxSHGain;

        private System.Windows.Forms.Label labelSHGain;

        private System.Windows.Forms.Label labelCSA_CFB;

        private System.Windows.Forms.Label labelCSA_LPF;

        private System.Windows.Forms.ComboBox comboBoxBurstEdgeModes;

        private System.Windows.Forms.NumericUpDown numericUpDownVcd;

        private System.Windows.Forms.Label labelVcd;

        private System.Windows.Forms.CheckBox checkBoxUseDeviceDefaultConfig;

        private System.Windows.Forms.Panel panelOther;
    }
}
