/*
 * Lets the user edit a channel's analog front-end settings (timings, burst/edge mode, CSA values,
 * SH gain, digital gain and Vcd), or leave them at the device default. The constructor builds a
 * ChannelSettings from a fixed starting register set and binds the controls to it and to its
 * timing object. Edits then flow through bindings and ValueChanged handlers into that shared
 * object, which BuildConfig turns back into registers. LoadConfig pushes an incoming register set
 * into both the settings and the controls, and is replayed from the Load event so calls made
 * before the control is shown still reach the screen. GetName renders the custom values as text,
 * or returns an empty string when the device default is in use.
 */
namespace Channels
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	internal class FrontendConfigControl : System.Windows.Forms.UserControl, Common.IConfigNamer
	{
		/// <summary>
		/// Backing store for the Vcd property, which numericUpDownVcd is bound to; starts at 32,
		/// the control's designer maximum and value.
		/// </summary>
		private System.Byte vcd;

		/// <summary>
		/// Shared model behind every binding and handler here; BuildConfig and TryGetConfig read
		/// it, and LoadConfig loads into this same instance so existing bindings stay attached.
		/// </summary>
		private Common.ChannelSettings channelSettings;

		/// <summary>
		/// The timing object of channelSettings, taken once in the constructor; all timing
		/// bindings, cycle/time conversions and burst-mode writes go through this reference.
		/// </summary>
		private Common.MstconConfig timingConfig;

		/// <summary>
		/// Holds the starting register set from the constructor; it is not changed afterwards and
		/// GetCurrentConfig returns it.
		/// </summary>
		private Datasets.AfeRegisters currentConfig;

		/// <summary>
		/// The config last given to LoadConfig; the Load event loads it again so a config set
		/// before the control appeared is shown.
		/// </summary>
		private Datasets.AfeRegisters userConfig;

		/// <summary>
		/// The Vcd last given to SetVcd (32 until then), replayed by the Load event.
		/// </summary>
		private System.Byte userVcd;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label labelTCopGainNumber;

		private Common.HexNumericUpDown hexNumericUpDownCsaCfb;

		private System.Windows.Forms.GroupBox groupBoxTimings;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTimings;

		private System.Windows.Forms.Label labelInit;

		private System.Windows.Forms.Label labelCsaReset;

		private System.Windows.Forms.NumericUpDown numericUpDownCsaInit;

		private System.Windows.Forms.NumericUpDown numericUpDownCsaReset;

		private System.Windows.Forms.Label labelCsaInit;

		private System.Windows.Forms.NumericUpDown numericUpDownInit;

		private System.Windows.Forms.Label labelCdoeDelay;

		private System.Windows.Forms.NumericUpDown numericUpDownCdoeDelay;

		private System.Windows.Forms.Label labelInj;

		private System.Windows.Forms.NumericUpDown numericUpDownInj;

		private System.Windows.Forms.Label labelBurstTime;

		private System.Windows.Forms.Label labelBurstTimeValue;

		private System.Windows.Forms.Label labelChargeTransfer;

		private System.Windows.Forms.Label labelChargeTransferTime;

		private Common.HexNumericUpDown hexNumericUpDownCsaLpf;

		private Common.HexNumericUpDown hexNumericUpDownTcopGain;

		private System.Windows.Forms.Label labelTCopGain;

		private System.Windows.Forms.ComboBox comboBoxSHGain;

		private System.Windows.Forms.Label labelSHGain;

		private System.Windows.Forms.Label labelCsaCfb;

		private System.Windows.Forms.Label labelCsaLpf;

		private System.Windows.Forms.ComboBox comboBoxBurstEdgeModes;

		private System.Windows.Forms.NumericUpDown numericUpDownVcd;

		private System.Windows.Forms.CheckBox checkBoxUseDeviceDefault;

		private System.Windows.Forms.Panel panelOther;

		private System.Windows.Forms.Label labelVcd;

		/// <summary>
		/// Builds registers from the live channelSettings; unlike TryGetConfig, any exception from
		/// ToSettings reaches the caller.
		/// </summary>
		public Datasets.AfeRegisters BuildConfig()
		{
			return channelSettings.ToSettings();
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		public System.Byte Vcd
		{
			get
			{
				return vcd;
			}

			set
			{
				vcd = value;
			}
		}

		public bool IsUseDefaultConfig()
		{
			return checkBoxUseDeviceDefault.Checked;
		}

		public void SetUseDefaultConfig(bool value)
		{
			checkBoxUseDeviceDefault.Checked = value;
		}

		public Datasets.AfeRegisters GetCurrentConfig()
		{
			return currentConfig;
		}

		private void SetCurrentConfig(Datasets.AfeRegisters value)
		{
			currentConfig = value;
		}

		/// <summary>
		/// InitializeComponent must run first so the fields below refer to real controls. The steps
		/// before the timing bindings define each control's range before any value is pushed into
		/// it.
		/// </summary>
		public FrontendConfigControl()
		{
			vcd = 32;
			userVcd = vcd;
			this.InitializeComponent();
			Datasets.AfeRegisters cfg = new Datasets.AfeRegisters(4, 4, 0, 80u, 1u, 8u, 32u, 2u);
			this.SetCurrentConfig(cfg);
			this.channelSettings = new Common.ChannelSettings(cfg);
			this.timingConfig = this.channelSettings.timing;
			// The mouse wheel is swallowed on the value controls in both containers, so scrolling
			// the page past them does not change a setting; only direct children are visited.
			foreach (System.Object ctrl in this.panelOther.Controls)
			{
				if (ctrl is System.Windows.Forms.NumericUpDown)
				{
					(ctrl as System.Windows.Forms.NumericUpDown).MouseWheel += new System.Windows.Forms.MouseEventHandler(this.SuppressMouseWheel);
				}

				if (ctrl is System.Windows.Forms.ComboBox)
				{
					(ctrl as System.Windows.Forms.ComboBox).MouseWheel += new System.Windows.Forms.MouseEventHandler(this.SuppressMouseWheel);
				}
			}

			foreach (System.Object ctrl in this.tableLayoutPanelTimings.Controls)
			{
				if (ctrl is System.Windows.Forms.NumericUpDown)
				{
					(ctrl as System.Windows.Forms.NumericUpDown).MouseWheel += new System.Windows.Forms.MouseEventHandler(this.SuppressMouseWheel);
				}
			}

			this.comboBoxBurstEdgeModes.Items.Clear();
			this.comboBoxBurstEdgeModes.Items.AddRange(Common.ChannelSettings.GetAllModes(true));
			// Selecting an item fires BurstEdgeModes_SelectedIndexChanged, which writes the mode
			// back into timingConfig; when the current combination is not in the list the first
			// mode is chosen and written instead.
			Common.BurstEdgeMode burstMode = Common.ChannelSettings.FindMode(timingConfig.NumBursts, timingConfig.NumEdges, timingConfig.FilterType);
			if (burstMode != null)
			{
				this.comboBoxBurstEdgeModes.SelectedItem = burstMode;
			}
			else
			{
				this.comboBoxBurstEdgeModes.SelectedIndex = 0;
			}

			this.hexNumericUpDownCsaCfb.Minimum = decimal.Zero;
			this.hexNumericUpDownCsaCfb.Maximum = new decimal(new int[] { 63, 0, 0, 0 });
			this.hexNumericUpDownCsaCfb.Increment = decimal.One;
			// With OnPropertyChanged, each edit of Value is written to the named ChannelSettings
			// property at once; the ValueChanged handlers then write the same value again.
			System.Windows.Forms.Binding hexbindingCsaCfb = new System.Windows.Forms.Binding("Value", this.channelSettings, "CsaCfb", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			this.hexNumericUpDownCsaCfb.DataBindings.Add(hexbindingCsaCfb);
			this.hexNumericUpDownCsaCfb.ValueChanged += new System.EventHandler(this.CsaCfb_ValueChanged);
			this.hexNumericUpDownCsaLpf.Minimum = decimal.Zero;
			this.hexNumericUpDownCsaLpf.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
			this.hexNumericUpDownCsaLpf.Increment = decimal.One;
			System.Windows.Forms.Binding hexbindingCsaLpf = new System.Windows.Forms.Binding("Value", this.channelSettings, "CsaLpf", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			this.hexNumericUpDownCsaLpf.DataBindings.Add(hexbindingCsaLpf);
			this.hexNumericUpDownCsaLpf.ValueChanged += new System.EventHandler(this.CsaLpf_ValueChanged);
			this.hexNumericUpDownTcopGain.Minimum = decimal.Zero;
			this.hexNumericUpDownTcopGain.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.hexNumericUpDownTcopGain.Increment = decimal.One;
			System.Windows.Forms.Binding hexbindingTCOPGain = new System.Windows.Forms.Binding("Value", this.channelSettings, "TCopGain", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			this.hexNumericUpDownTcopGain.DataBindings.Add(hexbindingTCOPGain);
			// Set to 256 after the binding and before the ValueChanged handler is attached, so the
			// gain is written through the binding while the ratio label keeps its designer text
			// "1.000" (256 / 256).
			this.hexNumericUpDownTcopGain.Value = new decimal(new int[] { 256, 0, 0, 0 });
			this.hexNumericUpDownTcopGain.ValueChanged += new System.EventHandler(this.TcopGain_ValueChanged);
			this.comboBoxSHGain.Items.Clear();
			this.comboBoxSHGain.Items.AddRange(Common.ChannelSettings.GetConvertedGains());
			Common.GainStep sHGain = Common.ChannelSettings.FindGain(this.channelSettings.ShGain);
			// Selecting the gain fires ShGain_SelectedIndexChanged, which writes its Code back
			// into channelSettings.
			this.comboBoxSHGain.SelectedItem = sHGain;
			this.numericUpDownInit.DecimalPlaces = 4;
			this.numericUpDownCsaInit.DecimalPlaces = 4;
			this.numericUpDownCsaReset.DecimalPlaces = 4;
			this.numericUpDownCdoeDelay.DecimalPlaces = 4;
			this.numericUpDownInj.DecimalPlaces = 4;
			// Ranges and increments are set before the bindings are added because a NumericUpDown
			// rejects a Value outside Minimum..Maximum. Each limit is the esw or a end of the
			// matching MstconConfig range, converted from cycles to the displayed time unit.
			this.numericUpDownInit.Minimum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.InitRange.esw, 0.000001);
			this.numericUpDownCsaInit.Minimum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.CsaInitRange.esw, 0.000001);
			this.numericUpDownCsaReset.Minimum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.CsaResetRange.esw, 0.000001);
			this.numericUpDownCdoeDelay.Minimum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.CdoeDelayRange.esw, 0.000001);
			this.numericUpDownInj.Minimum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.InjRange.esw, 0.000001);
			this.numericUpDownInit.Maximum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.InitRange.a, 0.000001);
			this.numericUpDownCsaInit.Maximum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.CsaInitRange.a, 0.000001);
			this.numericUpDownCsaReset.Maximum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.CsaResetRange.a, 0.000001);
			this.numericUpDownCdoeDelay.Maximum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.CdoeDelayRange.a, 0.000001);
			this.numericUpDownInj.Maximum = (System.Decimal)timingConfig.CyclesToTime(Common.MstconConfig.InjRange.a, 0.000001);
			// One increment equals the time of one cycle, so each arrow step moves the register by
			// exactly one cycle.
			this.numericUpDownInit.Increment = (System.Decimal)this.timingConfig.CyclesToTime(1, 0.000001);
			this.numericUpDownCsaInit.Increment = (System.Decimal)this.timingConfig.CyclesToTime(1, 0.000001);
			this.numericUpDownCsaReset.Increment = (System.Decimal)this.timingConfig.CyclesToTime(1, 0.000001);
			this.numericUpDownCdoeDelay.Increment = (System.Decimal)this.timingConfig.CyclesToTime(1, 0.000001);
			this.numericUpDownInj.Increment = (System.Decimal)this.timingConfig.CyclesToTime(1, 0.000001);
			// The model stores integer cycle counts and the control shows time: Format converts
			// cycles to a decimal time for display and Parse converts an edited time back to
			// cycles.
			System.Windows.Forms.Binding bindingINIT = new System.Windows.Forms.Binding("Value", this.timingConfig, "Init", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			bindingINIT.Format += this.TimingBinding_Format;
			bindingINIT.Parse += this.TimingBinding_Parse;
			this.numericUpDownInit.DataBindings.Add(bindingINIT);
			System.Windows.Forms.Binding bindingCSAINIT = new System.Windows.Forms.Binding("Value", this.timingConfig, "CsaInit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			bindingCSAINIT.Format += this.TimingBinding_Format;
			bindingCSAINIT.Parse += this.TimingBinding_Parse;
			this.numericUpDownCsaInit.DataBindings.Add(bindingCSAINIT);
			System.Windows.Forms.Binding bindingCSARESET = new System.Windows.Forms.Binding("Value", this.timingConfig, "CsaReset", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			bindingCSARESET.Format += this.TimingBinding_Format;
			bindingCSARESET.Parse += this.TimingBinding_Parse;
			this.numericUpDownCsaReset.DataBindings.Add(bindingCSARESET);
			System.Windows.Forms.Binding bindingCDOEDELAY = new System.Windows.Forms.Binding("Value", this.timingConfig, "CDOEDelay", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			bindingCDOEDELAY.Format += this.TimingBinding_Format;
			bindingCDOEDELAY.Parse += this.TimingBinding_Parse;
			this.numericUpDownCdoeDelay.DataBindings.Add(bindingCDOEDELAY);
			System.Windows.Forms.Binding bindingINJ = new System.Windows.Forms.Binding("Value", this.timingConfig, "Inj", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			bindingINJ.Format += this.TimingBinding_Format;
			bindingINJ.Parse += this.TimingBinding_Parse;
			this.numericUpDownInj.DataBindings.Add(bindingINJ);
			// Both summary labels are filled here from timingConfig directly, because
			// Timing_ValueChanged is attached only afterwards and the binding pushes above do not
			// refresh them.
			this.labelBurstTimeValue.Text = this.timingConfig.CyclesToTime(this.timingConfig.BurstPeriod(), 0.000001).ToString();
			this.labelChargeTransferTime.Text = this.timingConfig.CyclesToTime(this.timingConfig.InjOffset(), 0.000001).ToString();
			this.numericUpDownInit.ValueChanged += new System.EventHandler(this.Timing_ValueChanged);
			this.numericUpDownCsaInit.ValueChanged += new System.EventHandler(this.Timing_ValueChanged);
			this.numericUpDownCsaReset.ValueChanged += new System.EventHandler(this.Timing_ValueChanged);
			this.numericUpDownCdoeDelay.ValueChanged += new System.EventHandler(this.Timing_ValueChanged);
			this.numericUpDownInj.ValueChanged += new System.EventHandler(this.Timing_ValueChanged);
			// Binds numericUpDownVcd to this control's own Vcd property; SetVcd also sets the
			// control directly, since a change to Vcd is not signalled back to the binding.
			System.Windows.Forms.Binding vcdbinding = new System.Windows.Forms.Binding("Value", this, "Vcd", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			this.numericUpDownVcd.DataBindings.Add(vcdbinding);
		}

		/// <summary>
		/// Returns false when the settings cannot be built or have no timing part, or when any step
		/// throws; an out-of-range value assigned to a NumericUpDown is one such throw. Each
		/// control is set explicitly so the display follows the loaded values, and each assignment
		/// also runs that control's ValueChanged handler.
		/// </summary>
		public System.Boolean LoadConfig(Datasets.AfeRegisters cfg)
		{
			userConfig = cfg.a();
			try
			{
				// A separate ChannelSettings built only to read the incoming values; the bound
				// instance is updated by LoadSettings on the next lines.
				Common.ChannelSettings touchConfig = new Common.ChannelSettings(cfg);
				if (touchConfig == null || touchConfig.timing == null)
				{
					return false;
				}

				this.channelSettings.LoadSettings(cfg);
				hexNumericUpDownCsaLpf.Value = (System.Decimal)touchConfig.CsaLpf;
				hexNumericUpDownCsaCfb.Value = (System.Decimal)touchConfig.CsaCfb;
				hexNumericUpDownTcopGain.Value = (System.Decimal)touchConfig.TCopGain;
				numericUpDownInit.Value = (System.Decimal)timingConfig.CyclesToTime(touchConfig.timing.Init, 0.000001);
				numericUpDownCsaInit.Value = (System.Decimal)timingConfig.CyclesToTime(touchConfig.timing.CsaInit, 0.000001);
				numericUpDownCsaReset.Value = (System.Decimal)timingConfig.CyclesToTime(touchConfig.timing.CsaReset, 0.000001);
				numericUpDownCdoeDelay.Value = (System.Decimal)timingConfig.CyclesToTime(touchConfig.timing.CDOEDelay, 0.000001);
				numericUpDownInj.Value = (System.Decimal)timingConfig.CyclesToTime(touchConfig.timing.Inj, 0.000001);
				Common.BurstEdgeMode BurstMode = new Common.BurstEdgeMode(touchConfig.timing.NumBursts, touchConfig.timing.NumEdges, touchConfig.timing.FilterType);
				// FindStringExact returns -1 when the mode text is not listed, and Math.Max turns
				// that into index 0, the first mode.
				comboBoxBurstEdgeModes.SelectedIndex = System.Math.Max(0, comboBoxBurstEdgeModes.FindStringExact(BurstMode.ToString()));
				Common.GainStep shGain = Common.ChannelSettings.FindGain(touchConfig.ShGain);
				comboBoxSHGain.SelectedIndex = comboBoxSHGain.FindStringExact(shGain.ToString());
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Records the value for the Load replay, updates the property and sets the control; always
		/// returns true.
		/// </summary>
		public System.Boolean SetVcd(System.Byte vcd)
		{
			userVcd = vcd;
			Vcd = vcd;
			numericUpDownVcd.Value = vcd;
			return true;
		}

		/// <summary>
		/// Same as BuildConfig but reports failure as false instead of throwing; cfg is only
		/// assigned on success.
		/// </summary>
		private System.Boolean TryGetConfig(ref Datasets.AfeRegisters cfg)
		{
			try
			{
				cfg = channelSettings.ToSettings();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Marking the wheel event handled stops the NumericUpDown or ComboBox from stepping its
		/// value.
		/// </summary>
		private void SuppressMouseWheel(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			((System.Windows.Forms.HandledMouseEventArgs)e).Handled = true;
		}

		/// <summary>
		/// Runs when the control is first shown: reloads any config and Vcd given earlier. It then
		/// calls the checkbox handler directly, because the checkbox starts Checked and no
		/// CheckedChanged event has run to disable the edit controls; the handler ignores its
		/// arguments, so nulls are passed.
		/// </summary>
		private void FrontendConfigControl_Load(System.Object sender, System.EventArgs e)
		{
			if (userConfig != null)
			{
				this.LoadConfig(userConfig);
			}
			this.SetVcd(userVcd);
			this.UseDeviceDefault_CheckedChanged(null, null);
		}

		/// <summary>
		/// The casts stay within range because Maximum is 127 here and 63 for CsaCfb, both below
		/// 256.
		/// </summary>
		private void CsaLpf_ValueChanged(System.Object sender, System.EventArgs e)
		{
			channelSettings.CsaLpf = (System.Byte)hexNumericUpDownCsaLpf.Value;
		}

		private void CsaCfb_ValueChanged(System.Object sender, System.EventArgs e)
		{
			channelSettings.CsaCfb = (System.Byte)hexNumericUpDownCsaCfb.Value;
		}

		/// <summary>
		/// The label shows the gain as a ratio to 256, rounded to three places: 0x0180 = 384 gives
		/// 384 / 256 = 1.5. Maximum 65535 keeps the UInt16 cast in range.
		/// </summary>
		private void TcopGain_ValueChanged(System.Object sender, System.EventArgs e)
		{
			this.labelTCopGainNumber.Text = System.Math.Round((System.Double)this.hexNumericUpDownTcopGain.Value / 256.0, 3).ToString();
			channelSettings.TCopGain = (System.UInt16)this.hexNumericUpDownTcopGain.Value;
		}

		/// <summary>
		/// Runs only when the control asks for a decimal; the bound value is then an int cycle
		/// count.
		/// </summary>
		private void TimingBinding_Format(System.Object sender, System.Windows.Forms.ConvertEventArgs e)
		{
			if (e.DesiredType == typeof(decimal))
			{
				e.Value = (decimal)this.timingConfig.CyclesToTime((int)e.Value, 0.000001);
			}
		}

		/// <summary>
		/// Runs only when the model expects an int; the decimal shown is turned back into whole
		/// cycles by TimeToCycles.
		/// </summary>
		private void TimingBinding_Parse(System.Object sender, System.Windows.Forms.ConvertEventArgs e)
		{
			if (e.DesiredType == typeof(int))
			{
				e.Value = this.timingConfig.TimeToCycles((double)(decimal)e.Value, 0.000001);
			}
		}

		private void Timing_ValueChanged(System.Object sender, System.EventArgs e)
		{
			this.UpdateBurstTime();
			this.UpdateChargeTransferTime();
		}

		/// <summary>
		/// Reads the values currently shown in the controls, converts each back to cycles, and
		/// combines them with the burst offset and the selected mode's edge count in SumTimings;
		/// the cycle total is converted to time for the label.
		/// </summary>
		private void UpdateBurstTime()
		{
			Common.BurstEdgeMode burstMode = this.comboBoxBurstEdgeModes.SelectedItem as Common.BurstEdgeMode;
			int burstTime = Common.MstconConfig.SumTimings(this.timingConfig.TimeToCycles((double)(decimal)this.numericUpDownInit.Value, 0.000001), this.timingConfig.BurstOffset(), this.timingConfig.TimeToCycles((double)(decimal)this.numericUpDownCsaReset.Value, 0.000001), this.timingConfig.TimeToCycles((double)(decimal)this.numericUpDownCsaInit.Value, 0.000001), this.timingConfig.TimeToCycles((double)(decimal)this.numericUpDownInj.Value, 0.000001), burstMode.Edges);
			double burstTimeValue = this.timingConfig.CyclesToTime(burstTime, 0.000001);
			labelBurstTimeValue.Text = burstTimeValue.ToString();
		}

		/// <summary>
		/// The label shows the Difference of the INJ and CDOE_DELAY cycle counts, converted back to
		/// time.
		/// </summary>
		private void UpdateChargeTransferTime()
		{
			int chargeTransfer = Common.MstconConfig.Difference(this.timingConfig.TimeToCycles((double)(decimal)this.numericUpDownInj.Value, 0.000001), this.timingConfig.TimeToCycles((double)(decimal)this.numericUpDownCdoeDelay.Value, 0.000001));
			double chargeTransferValue = this.timingConfig.CyclesToTime(chargeTransfer, 0.000001);
			this.labelChargeTransferTime.Text = chargeTransferValue.ToString();
		}

		/// <summary>
		/// Copies the chosen mode's bursts, edges and filter into the timing model, then recomputes
		/// the burst time because it depends on the edge count.
		/// </summary>
		private void BurstEdgeModes_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			Common.BurstEdgeMode m = this.comboBoxBurstEdgeModes.SelectedItem as Common.BurstEdgeMode;
			this.timingConfig.NumBursts = m.Bursts;
			this.timingConfig.NumEdges = m.Edges;
			this.timingConfig.FilterType = m.Filter;
			this.UpdateBurstTime();
		}

		private void ShGain_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			this.channelSettings.ShGain = (this.comboBoxSHGain.SelectedItem as Common.GainStep).Code;
		}

		/// <summary>
		/// Returns an empty string while the device default is checked. Otherwise each value is
		/// printed through its Value property in decimal, so a digital gain shown as 0x0100 appears
		/// as "Digital Gain: 256"; the text ends with an empty line.
		/// </summary>
		public System.String GetName()
		{
			if (this.checkBoxUseDeviceDefault.Checked)
			{
				return "";
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.AppendLine("## Use Customer Config");
			stringBuilder.AppendLine(this.comboBoxBurstEdgeModes.SelectedItem.ToString());
			stringBuilder.AppendLine(string.Format("CSA_LPF: {0}", this.hexNumericUpDownCsaLpf.Value));
			stringBuilder.AppendLine(string.Format("CSA_CFB: {0}", this.hexNumericUpDownCsaCfb.Value));
			stringBuilder.AppendLine("SHGain: " + this.comboBoxSHGain.SelectedItem.ToString());
			stringBuilder.AppendLine(string.Format("Digital Gain: {0}", this.hexNumericUpDownTcopGain.Value));
			stringBuilder.AppendLine(string.Format("INIT: {0}", this.numericUpDownInit.Value));
			stringBuilder.AppendLine(string.Format("CSA_REST: {0}", this.numericUpDownCsaReset.Value));
			stringBuilder.AppendLine(string.Format("CSA_INIT: {0}", this.numericUpDownCsaInit.Value));
			stringBuilder.AppendLine(string.Format("CDOE_DELAY: {0}", this.numericUpDownCdoeDelay.Value));
			stringBuilder.AppendLine(string.Format("INJ: {0}", this.numericUpDownInj.Value));
			stringBuilder.AppendLine(string.Format("Vcd: {0}", this.numericUpDownVcd.Value));
			stringBuilder.AppendLine("");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Disabling the group box disables every timing control inside it, while panelOther's
		/// children are switched one by one; the checkbox sits outside both, so it stays usable.
		/// </summary>
		private void UseDeviceDefault_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (this.checkBoxUseDeviceDefault.Checked)
			{
				this.groupBoxTimings.Enabled = false;
				this.SetPanelEnabled(this.panelOther, false);
			}
			else
			{
				this.groupBoxTimings.Enabled = true;
				this.SetPanelEnabled(this.panelOther, true);
			}
		}

		/// <summary>
		/// Only direct children of the panel are changed.
		/// </summary>
		private void SetPanelEnabled(System.Windows.Forms.Panel panel, System.Boolean enable)
		{
			foreach (System.Object ctrl in panel.Controls)
			{
				(ctrl as System.Windows.Forms.Control).Enabled = enable;
			}
		}

		protected override void Dispose(System.Boolean disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the child controls and their layout. The checkbox starts Checked,
		/// numericUpDownVcd allows 5 to 32, and which container holds each control decides what the
		/// mouse-wheel loops and the enable toggling reach.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelTCopGainNumber = new System.Windows.Forms.Label();
			this.groupBoxTimings = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanelTimings = new System.Windows.Forms.TableLayoutPanel();
			this.labelInit = new System.Windows.Forms.Label();
			this.labelCsaReset = new System.Windows.Forms.Label();
			this.numericUpDownCsaInit = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownCsaReset = new System.Windows.Forms.NumericUpDown();
			this.labelCsaInit = new System.Windows.Forms.Label();
			this.numericUpDownInit = new System.Windows.Forms.NumericUpDown();
			this.labelCdoeDelay = new System.Windows.Forms.Label();
			this.numericUpDownCdoeDelay = new System.Windows.Forms.NumericUpDown();
			this.labelInj = new System.Windows.Forms.Label();
			this.numericUpDownInj = new System.Windows.Forms.NumericUpDown();
			this.labelBurstTime = new System.Windows.Forms.Label();
			this.labelBurstTimeValue = new System.Windows.Forms.Label();
			this.labelChargeTransfer = new System.Windows.Forms.Label();
			this.labelChargeTransferTime = new System.Windows.Forms.Label();
			this.labelTCopGain = new System.Windows.Forms.Label();
			this.comboBoxSHGain = new System.Windows.Forms.ComboBox();
			this.labelSHGain = new System.Windows.Forms.Label();
			this.labelCsaCfb = new System.Windows.Forms.Label();
			this.labelCsaLpf = new System.Windows.Forms.Label();
			this.comboBoxBurstEdgeModes = new System.Windows.Forms.ComboBox();
			this.numericUpDownVcd = new System.Windows.Forms.NumericUpDown();
			this.checkBoxUseDeviceDefault = new System.Windows.Forms.CheckBox();
			this.hexNumericUpDownCsaCfb = new Common.HexNumericUpDown();
			this.hexNumericUpDownCsaLpf = new Common.HexNumericUpDown();
			this.hexNumericUpDownTcopGain = new Common.HexNumericUpDown();
			this.panelOther = new System.Windows.Forms.Panel();
			this.labelVcd = new System.Windows.Forms.Label();
			this.groupBoxTimings.SuspendLayout();
			this.tableLayoutPanelTimings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCsaInit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCsaReset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownInit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCdoeDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownInj)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVcd)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCsaCfb)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCsaLpf)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownTcopGain)).BeginInit();
			this.panelOther.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTCopGainNumber
			// 
			this.labelTCopGainNumber.AutoSize = true;
			this.labelTCopGainNumber.Location = new System.Drawing.Point(163, 125);
			this.labelTCopGainNumber.Name = "labelTCopGainNumber";
			this.labelTCopGainNumber.Size = new System.Drawing.Size(32, 12);
			this.labelTCopGainNumber.TabIndex = 29;
			this.labelTCopGainNumber.Text = "1.000";
			// 
			// groupBoxTimings
			// 
			this.groupBoxTimings.Controls.Add(this.tableLayoutPanelTimings);
			this.groupBoxTimings.Location = new System.Drawing.Point(3, 24);
			this.groupBoxTimings.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.groupBoxTimings.Name = "groupBoxTimings";
			this.groupBoxTimings.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.groupBoxTimings.Size = new System.Drawing.Size(433, 124);
			this.groupBoxTimings.TabIndex = 20;
			this.groupBoxTimings.TabStop = false;
			this.groupBoxTimings.Text = "Timings (μS)";
			// 
			// tableLayoutPanelTimings
			// 
			this.tableLayoutPanelTimings.ColumnCount = 6;
			this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
			this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
			this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.tableLayoutPanelTimings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
			this.tableLayoutPanelTimings.Controls.Add(this.labelInit, 0, 0);
			this.tableLayoutPanelTimings.Controls.Add(this.labelCsaReset, 0, 1);
			this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownCsaInit, 1, 2);
			this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownCsaReset, 1, 1);
			this.tableLayoutPanelTimings.Controls.Add(this.labelCsaInit, 0, 2);
			this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownInit, 1, 0);
			this.tableLayoutPanelTimings.Controls.Add(this.labelCdoeDelay, 2, 0);
			this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownCdoeDelay, 3, 0);
			this.tableLayoutPanelTimings.Controls.Add(this.labelInj, 2, 1);
			this.tableLayoutPanelTimings.Controls.Add(this.numericUpDownInj, 3, 1);
			this.tableLayoutPanelTimings.Controls.Add(this.labelBurstTime, 4, 1);
			this.tableLayoutPanelTimings.Controls.Add(this.labelBurstTimeValue, 5, 1);
			this.tableLayoutPanelTimings.Controls.Add(this.labelChargeTransfer, 4, 0);
			this.tableLayoutPanelTimings.Controls.Add(this.labelChargeTransferTime, 5, 0);
			this.tableLayoutPanelTimings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelTimings.Location = new System.Drawing.Point(3, 19);
			this.tableLayoutPanelTimings.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.tableLayoutPanelTimings.Name = "tableLayoutPanelTimings";
			this.tableLayoutPanelTimings.RowCount = 3;
			this.tableLayoutPanelTimings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanelTimings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanelTimings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanelTimings.Size = new System.Drawing.Size(427, 101);
			this.tableLayoutPanelTimings.TabIndex = 14;
			// 
			// labelINIT
			// 
			this.labelInit.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelInit.AutoSize = true;
			this.labelInit.Location = new System.Drawing.Point(3, 10);
			this.labelInit.Name = "labelINIT";
			this.labelInit.Size = new System.Drawing.Size(28, 12);
			this.labelInit.TabIndex = 0;
			this.labelInit.Text = "INIT";
			// 
			// labelCSA_RESET
			// 
			this.labelCsaReset.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelCsaReset.AutoSize = true;
			this.labelCsaReset.Location = new System.Drawing.Point(3, 43);
			this.labelCsaReset.Name = "labelCSA_RESET";
			this.labelCsaReset.Size = new System.Drawing.Size(68, 12);
			this.labelCsaReset.TabIndex = 8;
			this.labelCsaReset.Text = "CSA_RESET";
			// 
			// numericUpDownCSA_INIT
			// 
			this.numericUpDownCsaInit.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.numericUpDownCsaInit.DecimalPlaces = 4;
			this.numericUpDownCsaInit.Location = new System.Drawing.Point(75, 72);
			this.numericUpDownCsaInit.Margin = new System.Windows.Forms.Padding(0);
			this.numericUpDownCsaInit.Name = "numericUpDownCSA_INIT";
			this.numericUpDownCsaInit.Size = new System.Drawing.Size(60, 22);
			this.numericUpDownCsaInit.TabIndex = 7;
			this.numericUpDownCsaInit.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			// 
			// numericUpDownCSA_RESET
			// 
			this.numericUpDownCsaReset.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.numericUpDownCsaReset.DecimalPlaces = 4;
			this.numericUpDownCsaReset.Location = new System.Drawing.Point(75, 38);
			this.numericUpDownCsaReset.Margin = new System.Windows.Forms.Padding(0);
			this.numericUpDownCsaReset.Name = "numericUpDownCSA_RESET";
			this.numericUpDownCsaReset.Size = new System.Drawing.Size(60, 22);
			this.numericUpDownCsaReset.TabIndex = 9;
			this.numericUpDownCsaReset.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelCSA_INIT
			// 
			this.labelCsaInit.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelCsaInit.AutoSize = true;
			this.labelCsaInit.Location = new System.Drawing.Point(3, 77);
			this.labelCsaInit.Name = "labelCSA_INIT";
			this.labelCsaInit.Size = new System.Drawing.Size(56, 12);
			this.labelCsaInit.TabIndex = 6;
			this.labelCsaInit.Text = "CSA_INIT";
			// 
			// numericUpDownINIT
			// 
			this.numericUpDownInit.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.numericUpDownInit.DecimalPlaces = 4;
			this.numericUpDownInit.Location = new System.Drawing.Point(75, 5);
			this.numericUpDownInit.Margin = new System.Windows.Forms.Padding(0);
			this.numericUpDownInit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownInit.Name = "numericUpDownINIT";
			this.numericUpDownInit.Size = new System.Drawing.Size(60, 22);
			this.numericUpDownInit.TabIndex = 5;
			this.numericUpDownInit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelCDOE_DELAY
			// 
			this.labelCdoeDelay.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelCdoeDelay.AutoSize = true;
			this.labelCdoeDelay.Location = new System.Drawing.Point(148, 4);
			this.labelCdoeDelay.Name = "labelCDOE_DELAY";
			this.labelCdoeDelay.Size = new System.Drawing.Size(72, 24);
			this.labelCdoeDelay.TabIndex = 10;
			this.labelCdoeDelay.Text = "CDOE_DELAY";
			// 
			// numericUpDownCDOE_DELAY
			// 
			this.numericUpDownCdoeDelay.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.numericUpDownCdoeDelay.DecimalPlaces = 4;
			this.numericUpDownCdoeDelay.Location = new System.Drawing.Point(230, 5);
			this.numericUpDownCdoeDelay.Margin = new System.Windows.Forms.Padding(0);
			this.numericUpDownCdoeDelay.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownCdoeDelay.Name = "numericUpDownCDOE_DELAY";
			this.numericUpDownCdoeDelay.Size = new System.Drawing.Size(64, 22);
			this.numericUpDownCdoeDelay.TabIndex = 11;
			this.numericUpDownCdoeDelay.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelINJ
			// 
			this.labelInj.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelInj.AutoSize = true;
			this.labelInj.Location = new System.Drawing.Point(148, 43);
			this.labelInj.Name = "labelINJ";
			this.labelInj.Size = new System.Drawing.Size(21, 12);
			this.labelInj.TabIndex = 12;
			this.labelInj.Text = "INJ";
			// 
			// numericUpDownINJ
			// 
			this.numericUpDownInj.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.numericUpDownInj.DecimalPlaces = 4;
			this.numericUpDownInj.Location = new System.Drawing.Point(230, 38);
			this.numericUpDownInj.Margin = new System.Windows.Forms.Padding(0);
			this.numericUpDownInj.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownInj.Name = "numericUpDownINJ";
			this.numericUpDownInj.Size = new System.Drawing.Size(64, 22);
			this.numericUpDownInj.TabIndex = 13;
			this.numericUpDownInj.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelBurstTime
			// 
			this.labelBurstTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelBurstTime.AutoSize = true;
			this.labelBurstTime.Location = new System.Drawing.Point(303, 43);
			this.labelBurstTime.Name = "labelBurstTime";
			this.labelBurstTime.Size = new System.Drawing.Size(30, 12);
			this.labelBurstTime.TabIndex = 14;
			this.labelBurstTime.Text = "Burst";
			// 
			// labelBurstTimeValue
			// 
			this.labelBurstTimeValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelBurstTimeValue.AutoSize = true;
			this.labelBurstTimeValue.Location = new System.Drawing.Point(373, 43);
			this.labelBurstTimeValue.Name = "labelBurstTimeValue";
			this.labelBurstTimeValue.Size = new System.Drawing.Size(11, 12);
			this.labelBurstTimeValue.TabIndex = 15;
			this.labelBurstTimeValue.Text = "0";
			// 
			// labelChargeTransfer
			// 
			this.labelChargeTransfer.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelChargeTransfer.AutoSize = true;
			this.labelChargeTransfer.Location = new System.Drawing.Point(303, 4);
			this.labelChargeTransfer.Name = "labelChargeTransfer";
			this.labelChargeTransfer.Size = new System.Drawing.Size(44, 24);
			this.labelChargeTransfer.TabIndex = 16;
			this.labelChargeTransfer.Text = "Charge Transfer";
			// 
			// labelChargeTransferTime
			// 
			this.labelChargeTransferTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelChargeTransferTime.AutoSize = true;
			this.labelChargeTransferTime.Location = new System.Drawing.Point(373, 10);
			this.labelChargeTransferTime.Name = "labelChargeTransferTime";
			this.labelChargeTransferTime.Size = new System.Drawing.Size(11, 12);
			this.labelChargeTransferTime.TabIndex = 17;
			this.labelChargeTransferTime.Text = "0";
			// 
			// labelTCopGain
			// 
			this.labelTCopGain.AutoSize = true;
			this.labelTCopGain.Location = new System.Drawing.Point(9, 124);
			this.labelTCopGain.Name = "labelTCopGain";
			this.labelTCopGain.Size = new System.Drawing.Size(61, 12);
			this.labelTCopGain.TabIndex = 25;
			this.labelTCopGain.Text = "Digital Gain";
			// 
			// comboBoxSHGain
			// 
			this.comboBoxSHGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSHGain.FormattingEnabled = true;
			this.comboBoxSHGain.Location = new System.Drawing.Point(73, 91);
			this.comboBoxSHGain.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.comboBoxSHGain.Name = "comboBoxSHGain";
			this.comboBoxSHGain.Size = new System.Drawing.Size(89, 20);
			this.comboBoxSHGain.TabIndex = 24;
			this.comboBoxSHGain.SelectedIndexChanged += new System.EventHandler(this.ShGain_SelectedIndexChanged);
			// 
			// labelSHGain
			// 
			this.labelSHGain.AutoSize = true;
			this.labelSHGain.Location = new System.Drawing.Point(9, 94);
			this.labelSHGain.Name = "labelSHGain";
			this.labelSHGain.Size = new System.Drawing.Size(41, 12);
			this.labelSHGain.TabIndex = 23;
			this.labelSHGain.Text = "SHGain";
			// 
			// labelCSA_CFB
			// 
			this.labelCsaCfb.AutoSize = true;
			this.labelCsaCfb.Location = new System.Drawing.Point(9, 64);
			this.labelCsaCfb.Name = "labelCSA_CFB";
			this.labelCsaCfb.Size = new System.Drawing.Size(55, 12);
			this.labelCsaCfb.TabIndex = 22;
			this.labelCsaCfb.Text = "CSA_CFB";
			// 
			// labelCSA_LPF
			// 
			this.labelCsaLpf.AutoSize = true;
			this.labelCsaLpf.Location = new System.Drawing.Point(9, 34);
			this.labelCsaLpf.Name = "labelCSA_LPF";
			this.labelCsaLpf.Size = new System.Drawing.Size(52, 12);
			this.labelCsaLpf.TabIndex = 21;
			this.labelCsaLpf.Text = "CSA_LPF";
			// 
			// comboBoxBurstEdgeModes
			// 
			this.comboBoxBurstEdgeModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBurstEdgeModes.FormattingEnabled = true;
			this.comboBoxBurstEdgeModes.Location = new System.Drawing.Point(9, 5);
			this.comboBoxBurstEdgeModes.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.comboBoxBurstEdgeModes.Name = "comboBoxBurstEdgeModes";
			this.comboBoxBurstEdgeModes.Size = new System.Drawing.Size(167, 20);
			this.comboBoxBurstEdgeModes.TabIndex = 19;
			this.comboBoxBurstEdgeModes.SelectedIndexChanged += new System.EventHandler(this.BurstEdgeModes_SelectedIndexChanged);
			// 
			// numericUpDownVcd
			// 
			this.numericUpDownVcd.Location = new System.Drawing.Point(234, 6);
			this.numericUpDownVcd.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
			this.numericUpDownVcd.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownVcd.Name = "numericUpDownVcd";
			this.numericUpDownVcd.Size = new System.Drawing.Size(50, 22);
			this.numericUpDownVcd.TabIndex = 31;
			this.numericUpDownVcd.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
			// 
			// checkBoxUseDeviceDefaultConfig
			// 
			this.checkBoxUseDeviceDefault.AutoSize = true;
			this.checkBoxUseDeviceDefault.Checked = true;
			this.checkBoxUseDeviceDefault.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxUseDeviceDefault.Location = new System.Drawing.Point(9, 3);
			this.checkBoxUseDeviceDefault.Name = "checkBoxUseDeviceDefaultConfig";
			this.checkBoxUseDeviceDefault.Size = new System.Drawing.Size(166, 16);
			this.checkBoxUseDeviceDefault.TabIndex = 32;
			this.checkBoxUseDeviceDefault.Text = "Use device default AFE config";
			this.checkBoxUseDeviceDefault.UseVisualStyleBackColor = true;
			this.checkBoxUseDeviceDefault.CheckedChanged += new System.EventHandler(this.UseDeviceDefault_CheckedChanged);
			// 
			// hexNumericUpDownCSA_CFB
			// 
			this.hexNumericUpDownCsaCfb.Hexadecimal = true;
			this.hexNumericUpDownCsaCfb.Location = new System.Drawing.Point(73, 60);
			this.hexNumericUpDownCsaCfb.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this.hexNumericUpDownCsaCfb.Maximum = new decimal(new int[] {
            63,
            0,
            0,
            0});
			this.hexNumericUpDownCsaCfb.Name = "hexNumericUpDownCSA_CFB";
			this.hexNumericUpDownCsaCfb.HexFormat("0x{0:X2}");
			this.hexNumericUpDownCsaCfb.Size = new System.Drawing.Size(61, 22);
			this.hexNumericUpDownCsaCfb.TabIndex = 28;
			// 
			// hexNumericUpDownCSA_LPF
			// 
			this.hexNumericUpDownCsaLpf.Hexadecimal = true;
			this.hexNumericUpDownCsaLpf.Location = new System.Drawing.Point(73, 31);
			this.hexNumericUpDownCsaLpf.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.hexNumericUpDownCsaLpf.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
			this.hexNumericUpDownCsaLpf.Name = "hexNumericUpDownCSA_LPF";
			this.hexNumericUpDownCsaLpf.HexFormat("0x{0:X2}");
			this.hexNumericUpDownCsaLpf.Size = new System.Drawing.Size(61, 22);
			this.hexNumericUpDownCsaLpf.TabIndex = 27;
			// 
			// hexNumericUpDownTcopGain
			// 
			this.hexNumericUpDownTcopGain.Hexadecimal = true;
			this.hexNumericUpDownTcopGain.Location = new System.Drawing.Point(73, 119);
			this.hexNumericUpDownTcopGain.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.hexNumericUpDownTcopGain.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.hexNumericUpDownTcopGain.Name = "hexNumericUpDownTcopGain";
			this.hexNumericUpDownTcopGain.HexFormat("0x{0:X4}");
			this.hexNumericUpDownTcopGain.Size = new System.Drawing.Size(75, 22);
			this.hexNumericUpDownTcopGain.TabIndex = 26;
			this.hexNumericUpDownTcopGain.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
			// 
			// panelOther
			// 
			this.panelOther.Controls.Add(this.numericUpDownVcd);
			this.panelOther.Controls.Add(this.labelVcd);
			this.panelOther.Controls.Add(this.labelTCopGain);
			this.panelOther.Controls.Add(this.comboBoxSHGain);
			this.panelOther.Controls.Add(this.labelSHGain);
			this.panelOther.Controls.Add(this.labelCsaLpf);
			this.panelOther.Controls.Add(this.hexNumericUpDownCsaLpf);
			this.panelOther.Controls.Add(this.hexNumericUpDownTcopGain);
			this.panelOther.Controls.Add(this.hexNumericUpDownCsaCfb);
			this.panelOther.Controls.Add(this.comboBoxBurstEdgeModes);
			this.panelOther.Controls.Add(this.labelTCopGainNumber);
			this.panelOther.Controls.Add(this.labelCsaCfb);
			this.panelOther.Location = new System.Drawing.Point(442, 0);
			this.panelOther.Name = "panelOther";
			this.panelOther.Size = new System.Drawing.Size(287, 152);
			this.panelOther.TabIndex = 33;
			// 
			// labelVcd
			// 
			this.labelVcd.AutoSize = true;
			this.labelVcd.Location = new System.Drawing.Point(188, 8);
			this.labelVcd.Name = "labelVcd";
			this.labelVcd.Size = new System.Drawing.Size(40, 12);
			this.labelVcd.TabIndex = 31;
			this.labelVcd.Text = "Vcd(V)";
			// 
			// FrontendConfigControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkBoxUseDeviceDefault);
			this.Controls.Add(this.groupBoxTimings);
			this.Controls.Add(this.panelOther);
			this.Name = "UserControlTouchFrontendConfig0031";
			this.Size = new System.Drawing.Size(732, 152);
			this.Load += new System.EventHandler(this.FrontendConfigControl_Load);
			this.groupBoxTimings.ResumeLayout(false);
			this.tableLayoutPanelTimings.ResumeLayout(false);
			this.tableLayoutPanelTimings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCsaInit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCsaReset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownInit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCdoeDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownInj)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVcd)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCsaCfb)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownCsaLpf)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hexNumericUpDownTcopGain)).EndInit();
			this.panelOther.ResumeLayout(false);
			this.panelOther.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
