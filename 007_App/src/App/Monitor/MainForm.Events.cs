/*
 * The window's constructor, its setting strips and the handlers its designer wires. The station
 * options live in a DeltaTest.Controls.TestConfig (the station INI, SelsaTiaGui.Program.StationIniPath):
 * LoadSettings copies the file into the controls and SaveSettings copies the controls back, so
 * options without a control on this window keep the values the file holds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Configuration;
using DeltaTest.Controls;
using Firmware;
using SelsaTiaGui;

namespace App.Monitor
{
	using Control = System.Windows.Forms.Control;
	internal partial class MainForm
	{
		private Label RateLabel;

		/// <summary>The station options as last loaded or saved.</summary>
		private DeltaTest.Controls.TestConfig Station;

		public MainForm()
		{
			this.InitializeComponent();
			this.Icon = Program.LoadAppIcon();
			this.StatusText = "";
			// No run yet: the counters start from zero, in the format a run writes.
			this.RateLabel.Text = "0.0% (0)\r\n0.0% (0)\r\n0";
			this.CreateSettingStrips();
			this.KeyDown += new KeyEventHandler(this.OnHotkeyDown);
		}

		/// <summary>
		/// The Run page's setting strips fill tlpSetting one per row; above them, in the splitter's
		/// first panel, the "SETTING" label (lpSetting) opens the password-guarded Options page,
		/// whose own label (lpSetting2) leads back.
		/// </summary>
		private void CreateSettingStrips()
		{
			this.Device = new ThirdPartyTestItem();
			this.SensorA = new ThresholdCsvsControl { TestMode = "Sync" };
			this.SensorB = new ThresholdCsvsControl { TestMode = "Discovery" };
			this.ActiveConfig = new PinTestItem();
			this.LastScan = new ChargeTimeShortTestControl();
			this.HighLimit = new L2LTestControl { Mode = "CD" };
			this.LowLimit = new L2LTestControl { Mode = "CS" };
			this.ExportTool = new SinglePointTestPanel();
			this.AddressMap = new SmallAreaUniformControl();
			this.CurrentBatch = new BarcodeControl();
			this.BatchQueue = new ShowImageControl();
			this.LastPacket = new DumpImageControl();
			this.Uplink = new DeltaTestControl();
			Control[] strips = { this.CurrentBatch, this.LastPacket, this.BatchQueue, this.Device, this.ActiveConfig, this.LastScan,
				this.HighLimit, this.LowLimit, this.ExportTool, this.AddressMap, this.Uplink, this.SensorB, this.SensorA };
			this.DetailLayout.SuspendLayout();
			this.DetailLayout.RowCount = strips.Length;
			for (int row = 0; row < strips.Length; row++)
			{
				strips[row].Margin = new Padding(0);
				this.DetailLayout.Controls.Add(strips[row], 0, row);
				this.DetailLayout.SetColumnSpan(strips[row], 2);
			}
			this.DetailLayout.ResumeLayout(true);

			this.ChannelOne = new ChannelView();
			this.ChannelOne.Name = "lpSetting";
			this.ChannelOne.Dock = DockStyle.Left;
			this.ChannelOne.AutoSize = true;
			this.ChannelOne.Font = new Font("Tahoma", 10f, FontStyle.Bold | FontStyle.Underline);
			this.ChannelOne.ForeColor = Color.FromArgb(64, 64, 64);
			this.ChannelOne.ShowText("SETTING");
			this.ChannelOne.Cursor = Cursors.Hand;
			this.ChannelOne.Click += new EventHandler(this.OnSettingLabelClick);
			this.Splitter.Panel1.Controls.Add(this.ChannelOne);
			this.ChannelNine.Cursor = Cursors.Hand;
			this.ChannelNine.Click += (s, e) => this.Tabs.SelectedTab = this.GeneralTab;
		}

		/// <summary>Opens the Options page once the station password is typed.</summary>
		private void OnSettingLabelClick(object sender, EventArgs e)
		{
			if (this.PromptText("Password", new TextBox { PasswordChar = '*', Name = "tbPassword" }) == this.Station.Password)
				this.Tabs.SelectedTab = this.AdvancedTab;
		}

		/// <summary>Asks for one line of text in a small dialog; null when it is not confirmed.</summary>
		private string PromptText(string title, TextBox box)
		{
			using (Form prompt = new Form())
			{
				box.Dock = DockStyle.Top;
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				prompt.Text = title;
				prompt.FormBorderStyle = FormBorderStyle.FixedDialog;
				prompt.StartPosition = FormStartPosition.CenterParent;
				prompt.ClientSize = new Size(200, 50);
				prompt.Controls.Add(box);
				prompt.Controls.Add(ok);
				prompt.AcceptButton = ok;
				return prompt.ShowDialog(this) == DialogResult.OK ? box.Text : null;
			}
		}

		/// <summary>Shows a status in the big status panel; an error status fills it with the colour.</summary>
		internal void SetStatus(string text, Color color, bool error)
		{
			this.StatusText = text;
			this.ChannelTen.FillColor = color;
			this.ChannelTen.FillEnabled = error;
			this.ChannelTen.ForeColor = error ? Color.White : color;
			this.ChannelTen.ShowText(text);
			if (!error && this.ErrorCount == 0)
				this.RunButton.Enabled = true;
		}

		/// <summary>A setting strip holds a bad value: the test cannot run until it is mended.</summary>
		internal void OnSettingError()
		{
			this.RunButton.Enabled = false;
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			if (Program.MainForm == null)
				Program.MainForm = this;
			this.LoadSettings(Program.StationIniPath);
			if (this.ErrorCount == 0)
				this.SetStatus("Ready", Color.Cyan, false);
			this.StartDeviceMonitor();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.StopDeviceMonitor();
		}

		private void MainForm_Paint(object sender, PaintEventArgs e)
		{
		}

		#region Station INI

		/// <summary>Reads the station INI into the controls.</summary>
		private void LoadSettings(string path)
		{
			DeltaTest.Controls.TestConfig s = new DeltaTest.Controls.TestConfig(path, Application.StartupPath);
			this.Station = s;
			this.VerboseOption.Checked = s.AutorunEnable;
			this.QuietOption.Checked = s.HotkeyEnable;
			this.CommandBox.Text = s.CustomizedName;
			this.OnAppNameValidated(this.CommandBox, EventArgs.Empty);
			this.IntervalBox.SelectedIndex = s.ExitCode;
			this.IndicatorLeft.SetValue(s.RetryCounts);
			this.IndicatorRight.SetValue(s.ConnectionDelay);
			this.AutoScrollOption.Checked = s.EnableRunIfPass;
			this.AutoConnectBox.Checked = s.BarcodeEnable;
			this.EnableOption.Checked = s.StopIfFail;
			this.AlertOption.Checked = s.GpioControl;
			this.ReportOption.Checked = s.ShowOsd;
			this.ExportOption.Checked = s.GpioPowerOnReset;
			this.LoggingOption.Checked = s.StopDrawTestIfFail;
			this.ParityOption.Checked = s.RecPrefixNameEnable;
			this.PortBox.Text = s.RecPrefixName;
			this.FlowOption.Checked = s.PnlWrite;
			this.FilterLevelBox.SelectedIndex = s.FilenameFormat1;
			this.FilterSourceBox.SelectedIndex = s.FilenameFormat2;
			this.FilterTargetBox.SelectedIndex = s.FilenameFormat3;
			this.FilterModeBox.SelectedIndex = s.FilenameFormat4;
			this.TimeoutBox.Text = s.ModelName;
			this.RetryOption.Checked = s.ShowModelName;
			this.OnModelNameChanged(this.TimeoutBox, EventArgs.Empty);
			this.BaudBox.SelectedIndex = s.LogSelect;
			this.ProfileSource.Text = s.LogPath;
			this.JobScheduler.ConditionChecked = s.TestConditionEnable;
			this.JobScheduler.ConditionText = s.TestConditionString;
			this.HostBox.Text = s.ResetTimeout;
			this.ValueFormat.LockDevice = s.LockDevice;
			this.ValueFormat.Vid = s.CusVid;
			this.ValueFormat.Pid = s.CusPid;
			this.IndicatorBottom.ShowValue(s.GpioBitmap);
			this.DebugOption.Checked = s.TcpEnable;

			this.CurrentBatch.SetBarcodeEnabled(s.BarcodeTi);
			this.CurrentBatch.SetInputCharCount(s.BcInputChars);
			this.CurrentBatch.SetFixedCharLength(s.BcCharLimit);
			this.BatchQueue.SetShowImage(s.ShowImage);
			this.BatchQueue.SetAutoArrange(s.ShowImgArrange);
			this.BatchQueue.SetStillImage(s.StillImg);
			this.BatchQueue.SetTopMost(s.ShowImgTopMost);
			this.LastPacket.SetDumpImageEnabled(s.DumpImageData);
			this.LastPacket.SetDumpFrames(s.DumpFrames);
			this.LastPacket.SetRawImage(s.RawImage);
			this.LastPacket.SetDeltaImage(s.DeltaImage);
			this.LastPacket.SetReferenceImage(s.ReferenceImage);
			this.Device.ThirdPartyChecked = s.ThirdPartyTst;
			this.Device.ExeFile = s.ExePath;
			this.Device.Args = s.ThirdTestArgs;
			this.ActiveConfig.PinTestChecked = s.BlPollution;
			this.ActiveConfig.IntChecked = s.BlPltEnable;
			this.ActiveConfig.TpenChecked = s.BlTpenEnable;
			this.SensorB.TestItemChecked = s.DiscoveryTst;
			this.SensorB.PathText = s.DiscoveryTholdMap;
			this.SensorA.TestItemChecked = s.SyncTst;
			this.SensorA.PathText = s.SyncTholdMap;
			this.Uplink.DeltaTestChecked = s.ImgNoiseChk;
			this.Uplink.Frames = s.NoiseFrames;
			this.Uplink.DeltaLfMax = s.NoiseDeltaLfMax;
			this.Uplink.DeltaLfMin = s.NoiseDeltaLfMin;
			this.Uplink.DeltaInMax = s.NoiseDeltaInMax;
			this.Uplink.DeltaInMin = s.NoiseDeltaInMin;
			this.Uplink.DeltaRtMax = s.NoiseDeltaRtMax;
			this.Uplink.DeltaRtMin = s.NoiseDeltaRtMin;
			this.Uplink.Th1RightEdge = s.NoiseREdgeTh1;
			this.Uplink.Th1LeftEdge = s.NoiseLEdgeTh1;
			this.Uplink.Th1Inner = s.NoiseInnerTh1;
			this.Uplink.Th2RightEdge = s.NoiseREdgeTh2;
			this.Uplink.Th2LeftEdge = s.NoiseLEdgeTh2;
			this.Uplink.Th2Inner = s.NoiseInnerTh2;
			this.Uplink.RightEdgeMinCount = s.NoiseREdgeMinCount;
			this.Uplink.LeftEdgeMinCount = s.NoiseLEdgeMinCount;
			this.Uplink.InnerMinCount = s.NoiseInnerMinCount;
			this.LoadTestConfig(Path.ChangeExtension(path, ".xml"));
		}

		/// <summary>Writes the controls into the station INI; the other options keep the file's values.</summary>
		private void SaveSettings(string path)
		{
			DeltaTest.Controls.TestConfig s = new DeltaTest.Controls.TestConfig(path, Application.StartupPath);
			if (this.Station != null)
				s.Password = this.Station.Password;
			s.AutorunEnable = this.VerboseOption.Checked;
			s.HotkeyEnable = this.QuietOption.Checked;
			s.CustomizedName = this.CommandBox.Text;
			s.ExitCode = this.IntervalBox.SelectedIndex;
			s.RetryCounts = this.IndicatorLeft.Text;
			s.ConnectionDelay = this.IndicatorRight.Text;
			s.EnableRunIfPass = this.AutoScrollOption.Checked;
			s.BarcodeEnable = this.AutoConnectBox.Checked;
			s.StopIfFail = this.EnableOption.Checked;
			s.GpioControl = this.AlertOption.Checked;
			s.ShowOsd = this.ReportOption.Checked;
			s.GpioPowerOnReset = this.ExportOption.Checked;
			s.StopDrawTestIfFail = this.LoggingOption.Checked;
			s.RecPrefixNameEnable = this.ParityOption.Checked;
			s.RecPrefixName = this.PortBox.Text;
			s.PnlWrite = this.FlowOption.Checked;
			s.FilenameFormat1 = this.FilterLevelBox.SelectedIndex;
			s.FilenameFormat2 = this.FilterSourceBox.SelectedIndex;
			s.FilenameFormat3 = this.FilterTargetBox.SelectedIndex;
			s.FilenameFormat4 = this.FilterModeBox.SelectedIndex;
			s.ModelName = this.TimeoutBox.Text;
			s.ShowModelName = this.RetryOption.Checked;
			s.LogSelect = this.BaudBox.SelectedIndex;
			s.LogPath = this.ProfileSource.Text;
			s.TestConditionEnable = this.JobScheduler.ConditionChecked;
			s.TestConditionString = this.JobScheduler.ConditionText;
			s.ResetTimeout = this.HostBox.Text;
			s.LockDevice = this.ValueFormat.LockDevice;
			s.CusVid = this.ValueFormat.Vid;
			s.CusPid = this.ValueFormat.Pid;
			s.GpioBitmap = (ushort)this.IndicatorBottom.GetValue();
			s.TcpEnable = this.DebugOption.Checked;

			s.BarcodeTi = this.CurrentBatch.GetBarcodeEnabled();
			s.BcInputChars = this.CurrentBatch.GetInputCharCount();
			s.BcCharLimit = this.CurrentBatch.GetFixedCharLength();
			s.ShowImage = this.BatchQueue.GetShowImage();
			s.ShowImgArrange = this.BatchQueue.GetAutoArrange();
			s.StillImg = this.BatchQueue.GetStillImage();
			s.ShowImgTopMost = this.BatchQueue.GetTopMost();
			s.DumpImageData = this.LastPacket.GetDumpImageEnabled();
			s.DumpFrames = this.LastPacket.GetDumpFrames();
			s.RawImage = this.LastPacket.GetRawImage();
			s.DeltaImage = this.LastPacket.GetDeltaImage();
			s.ReferenceImage = this.LastPacket.GetReferenceImage();
			s.ThirdPartyTst = this.Device.ThirdPartyChecked;
			s.ExePath = this.Device.ExeFile;
			s.ThirdTestArgs = this.Device.Args;
			s.BlPollution = this.ActiveConfig.PinTestChecked;
			s.BlPltEnable = this.ActiveConfig.IntChecked;
			s.BlTpenEnable = this.ActiveConfig.TpenChecked;
			s.DiscoveryTst = this.SensorB.TestItemChecked;
			s.DiscoveryTholdMap = this.SensorB.PathText;
			s.SyncTst = this.SensorA.TestItemChecked;
			s.SyncTholdMap = this.SensorA.PathText;
			s.ImgNoiseChk = this.Uplink.DeltaTestChecked;
			s.NoiseFrames = this.Uplink.Frames;
			s.NoiseDeltaLfMax = this.Uplink.DeltaLfMax;
			s.NoiseDeltaLfMin = this.Uplink.DeltaLfMin;
			s.NoiseDeltaInMax = this.Uplink.DeltaInMax;
			s.NoiseDeltaInMin = this.Uplink.DeltaInMin;
			s.NoiseDeltaRtMax = this.Uplink.DeltaRtMax;
			s.NoiseDeltaRtMin = this.Uplink.DeltaRtMin;
			s.NoiseREdgeTh1 = this.Uplink.Th1RightEdge;
			s.NoiseLEdgeTh1 = this.Uplink.Th1LeftEdge;
			s.NoiseInnerTh1 = this.Uplink.Th1Inner;
			s.NoiseREdgeTh2 = this.Uplink.Th2RightEdge;
			s.NoiseLEdgeTh2 = this.Uplink.Th2LeftEdge;
			s.NoiseInnerTh2 = this.Uplink.Th2Inner;
			s.NoiseREdgeMinCount = this.Uplink.RightEdgeMinCount;
			s.NoiseLEdgeMinCount = this.Uplink.LeftEdgeMinCount;
			s.NoiseInnerMinCount = this.Uplink.InnerMinCount;
			s.SaveAll();
			this.Station = s;
			this.SaveTestConfig(Path.ChangeExtension(path, ".xml"));
		}

		private void OnSaveIniClick(object sender, EventArgs e)
		{
			this.SaveSettings(Program.StationIniPath);
		}

		private void OnLoadIniClick(object sender, EventArgs e)
		{
			this.LoadSettings(Program.StationIniPath);
		}
		#endregion

		#region XML test config
		/// <summary>True while a refused test config is counted in ErrorCount.</summary>
		private bool testConfigRefused;

		/// <summary>
		/// Reads the test sequence (the WT0031 element of the XML test config beside the station
		/// INI) and shows its settings in the strips; a missing file gives the default sequence. A
		/// file the sequence refuses leaves the sequence as it was and stops Run with its message.
		/// </summary>
		private void LoadTestConfig(string path)
		{
			TestConfig config = new TestConfig();
			try
			{
				if (File.Exists(path))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(path);
					config.Load(doc);
				}
			}
			catch (Exception ex)
			{
				if (!this.testConfigRefused)
				{
					this.testConfigRefused = true;
					this.ErrorCount = this.ErrorCount + 1;
				}
				this.SetStatus(ex.Message, Color.Red, true);
				this.OnSettingError();
				return;
			}
			if (this.testConfigRefused)
			{
				this.testConfigRefused = false;
				this.ErrorCount = this.ErrorCount - 1;
				if (this.ErrorCount == 0)
					this.SetStatus("Ready", Color.Cyan, false);
			}
			this.CalibrationState = config;
			this.TestConfigToStrips();
		}

		/// <summary>Writes the strips into the test sequence and the sequence into its XML file, keeping the file's other elements.</summary>
		private void SaveTestConfig(string path)
		{
			if (this.CalibrationState == null)
				this.CalibrationState = new TestConfig();
			this.StripsToTestConfig();
			XmlDocument doc = new XmlDocument();
			if (File.Exists(path))
				doc.Load(path);
			else
				doc.AppendChild(doc.CreateElement("Configuration"));
			this.CalibrationState.Save(doc);
			doc.Save(path);
		}

		private void TestConfigToStrips()
		{
			TestConfig c = this.CalibrationState;
			this.HighLimit.SetL2LTestState(c.LtlDataCheckCd.IsEnabled());
			this.HighLimit.SetDataDiffThreshold(c.LtlDataCheckCd.Diff);
			this.HighLimit.SetNeighborCheck(c.LtlDataCheckCd.CheckNeighbor);
			this.HighLimit.SetIgnoreStart(c.LtlDataCheckCd.IgnoreStart);
			this.HighLimit.SetIgnoreEnd(c.LtlDataCheckCd.IgnoreEnd);
			this.HighLimit.SetSampleNum(c.LtlDataCheckCd.NumFrames);
			this.LowLimit.SetL2LTestState(c.LtlDataCheckCs.IsEnabled());
			this.LowLimit.SetDataDiffThreshold(c.LtlDataCheckCs.Diff);
			this.LowLimit.SetNeighborCheck(c.LtlDataCheckCs.CheckNeighbor);
			this.LowLimit.SetIgnoreStart(c.LtlDataCheckCs.IgnoreStart);
			this.LowLimit.SetIgnoreEnd(c.LtlDataCheckCs.IgnoreEnd);
			this.LowLimit.SetSampleNum(c.LtlDataCheckCs.NumFrames);
		}

		/// <summary>
		/// Copies the strips of the sequence's tests into it: the CD / CS line-to-line checks, the
		/// single point test (its ten limit pairs, horizontal then vertical: inner, top, bottom, left,
		/// right) and the small area uniformity check.
		/// </summary>
		internal void StripsToTestConfig()
		{
			TestConfig c = this.CalibrationState;
			c.LtlDataCheckCd.SetEnabled(this.HighLimit.GetL2LTestState());
			c.LtlDataCheckCd.Diff = (ushort)this.HighLimit.GetDataDiffThreshold();
			c.LtlDataCheckCd.CheckNeighbor = this.HighLimit.GetNeighborCheck();
			c.LtlDataCheckCd.IgnoreStart = this.HighLimit.GetIgnoreStart();
			c.LtlDataCheckCd.IgnoreEnd = this.HighLimit.GetIgnoreEnd();
			c.LtlDataCheckCd.NumFrames = (ushort)this.HighLimit.GetSampleNum();
			c.LtlDataCheckCs.SetEnabled(this.LowLimit.GetL2LTestState());
			c.LtlDataCheckCs.Diff = (ushort)this.LowLimit.GetDataDiffThreshold();
			c.LtlDataCheckCs.CheckNeighbor = this.LowLimit.GetNeighborCheck();
			c.LtlDataCheckCs.IgnoreStart = this.LowLimit.GetIgnoreStart();
			c.LtlDataCheckCs.IgnoreEnd = this.LowLimit.GetIgnoreEnd();
			c.LtlDataCheckCs.NumFrames = (ushort)this.LowLimit.GetSampleNum();

			SinglePointTestPanel p = this.ExportTool;
			c.PenStatusTest.SetEnabled(p.SinglePointEnabled);
			c.PenStatusTest.Offset = (short)p.SampleNum;
			c.PenStatusTest.IsInverted = p.NoCornerChecked;
			c.PenStatusTest.UpperLimit1 = p.InnerHMax; c.PenStatusTest.LowerLimit1 = p.InnerHMin;
			c.PenStatusTest.UpperLimit2 = p.TopHMax; c.PenStatusTest.LowerLimit2 = p.TopHMin;
			c.PenStatusTest.UpperLimit3 = p.BottomHMax; c.PenStatusTest.LowerLimit3 = p.BottomHMin;
			c.PenStatusTest.UpperLimit4 = p.LeftHMax; c.PenStatusTest.LowerLimit4 = p.LeftHMin;
			c.PenStatusTest.UpperLimit5 = p.RightHMax; c.PenStatusTest.LowerLimit5 = p.RightHMin;
			c.PenStatusTest.UpperLimit6 = p.InnerVMax; c.PenStatusTest.LowerLimit6 = p.InnerVMin;
			c.PenStatusTest.UpperLimit7 = p.TopVMax; c.PenStatusTest.LowerLimit7 = p.TopVMin;
			c.PenStatusTest.UpperLimit8 = p.BottomVMax; c.PenStatusTest.LowerLimit8 = p.BottomVMin;
			c.PenStatusTest.UpperLimit9 = p.LeftVMax; c.PenStatusTest.LowerLimit9 = p.LeftVMin;
			c.PenStatusTest.UpperLimit10 = p.RightVMax; c.PenStatusTest.LowerLimit10 = p.RightVMin;

			c.SinglePointTest.SetEnabled(this.AddressMap.SmallAreaChecked);
			c.SinglePointTest.Spacing = (short)this.AddressMap.SampleNum;
			c.SinglePointTest.MinArea = (ushort)this.AddressMap.Th1;
			c.SinglePointTest.MaxArea = (ushort)this.AddressMap.Th2;
			c.SinglePointTest.UniformTolerance = (ushort)this.AddressMap.Expan;
		}
		#endregion

		#region Options
		/// <summary>Enter in a text box moves on, which validates the box.</summary>
		private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.SuppressKeyPress = true;
				this.SelectNextControl((Control)sender, true, true, true, true);
			}
		}

		/// <summary>The customized name replaces the window title; an empty one restores it.</summary>
		private void OnAppNameValidated(object sender, EventArgs e)
		{
			this.Text = string.IsNullOrEmpty(this.CommandBox.Text) ? "ZALNOZA MP Tool" : this.CommandBox.Text;
		}

		/// <summary>With "Show Model" on, the status bar shows the model name and the name can be edited.</summary>
		private void OnModelNameChanged(object sender, EventArgs e)
		{
			this.TimeoutBox.Enabled = this.RetryOption.Checked;
			this.StatusRate.Text = this.RetryOption.Checked ? this.TimeoutBox.Text : "";
		}

		private void OnDelayTextChanged(object sender, EventArgs e)
		{
			Program.OpenDelay = (int)this.IndicatorRight.GetValue();
		}

		private void OnGpioBitmapTextChanged(object sender, EventArgs e)
		{
			if (this.Station != null)
				this.Station.GpioBitmap = (ushort)this.IndicatorBottom.GetValue();
		}

		/// <summary>Shows the accepted bitmap again as "0x" and two hex digits.</summary>
		private void OnGpioBitmapValidated(object sender, EventArgs e)
		{
			this.IndicatorBottom.ShowValue(this.IndicatorBottom.GetValue());
		}

		/// <summary>"Disable" turns the log path, its browser and the file-name options off.</summary>
		private void OnLogSelectIndexChanged(object sender, EventArgs e)
		{
			bool enabled = this.BaudBox.SelectedIndex != 2;
			this.ProfileSource.Enabled = enabled;
			this.ConnectButton.Enabled = enabled;
			this.ConnectionDetails.Enabled = enabled;
			this.ButtonLayout.Enabled = enabled;
		}

		/// <summary>An empty log path falls back to today's log name, as the station INI does.</summary>
		private void OnLogPathValidated(object sender, EventArgs e)
		{
			if (this.ProfileSource.Text.Trim() == "")
			{
				string name = "Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
				this.ProfileSource.Text = Directory.Exists("_Log") ? Path.Combine("_Log", name) : name;
			}
		}

		private void OnBrowseLogPathClick(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "Log file (*.txt)|*.txt";
				dialog.FileName = Path.GetFileName(this.ProfileSource.Text);
				dialog.OverwritePrompt = false;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.ProfileSource.Text = dialog.FileName;
					this.OnLogPathValidated(this.ProfileSource, EventArgs.Empty);
				}
			}
		}

		private void OnPrefixNameCheckedChanged(object sender, EventArgs e)
		{
			this.PortBox.Enabled = this.ParityOption.Checked;
		}

		/// <summary>An empty prefix falls back to "Model", the station INI's default.</summary>
		private void OnPrefixNameValidated(object sender, EventArgs e)
		{
			if (this.PortBox.Text.Trim() == "")
				this.PortBox.Text = "Model";
		}

		/// <summary>With the hotkey on, Page Down runs the test like the Run button.</summary>
		private void OnHotkeyCheckedChanged(object sender, EventArgs e)
		{
			this.KeyPreview = this.QuietOption.Checked;
		}

		private void OnHotkeyDown(object sender, KeyEventArgs e)
		{
			if (this.QuietOption.Checked && e.KeyCode == Keys.PageDown && this.RunButton.Enabled)
				this.RunButton.PerformClick();
		}

		private void OnTcpCheckedChanged(object sender, EventArgs e)
		{
			this.SetTcpClient(this.DebugOption.Checked);
		}
		#endregion

		#region Run page
		/// <summary>
		/// A click on the result grid shows the test messages over the settings (only the failures
		/// when the station's FailMsgOnly is set, else the full log); the next click hides them.
		/// </summary>
		private void OnGridMouseClick(object sender, MouseEventArgs e)
		{
			if (this.DetailText.Visible || this.RawText.Visible)
			{
				this.DetailText.Visible = false;
				this.RawText.Visible = false;
				return;
			}
			RichTextBox box = (this.Station != null && this.Station.FailMsgOnly) ? this.DetailText : this.RawText;
			box.Visible = true;
			box.BringToFront();
		}

		/// <summary>The small button beside Run folds the settings panel away or back.</summary>
		private void OnConfigSizeClick(object sender, EventArgs e)
		{
			this.Splitter.Panel2Collapsed = !this.Splitter.Panel2Collapsed;
		}

		private void OnSettingScroll(object sender, ScrollEventArgs e)
		{
			this.DetailLayout.Invalidate(true);
		}

		private void OnRunEnabledChanged(object sender, EventArgs e)
		{
			this.RunButton.ForeColor = this.RunButton.Enabled ? Color.Blue : Color.Gray;
		}

		private void OnRunClick(object sender, EventArgs e)
		{
			this.RunSequence();
		}

		/// <summary>
		/// Picks a device (locked to the VID/PID when "Lock VID/PID" is on), opens its bridge and
		/// the controller behind it, and shows what answered in the status bar.
		/// </summary>
		private void OnOpenDeviceClick(object sender, EventArgs e)
		{
			using (OpenDeviceForm form = new OpenDeviceForm(this.ValueFormat.LockDevice, this.ValueFormat.Vid, this.ValueFormat.Pid))
			{
				if (form.ShowDialog(this) == DialogResult.OK)
					this.OpenDevice(form.SelectedDevice as f.UsbDeviceInfo);
			}
		}

		/// <summary>A device chosen in the Device combo is opened as from the picker.</summary>
		private void OnDeviceSelectedIndexChanged(object sender, EventArgs e)
		{
			this.OpenDevice(this.SearchBox.SelectedItem as f.UsbDeviceInfo);
		}

		/// <summary>The "No device" label opens a device like the Open button.</summary>
		private void OnStatusMessageClick(object sender, EventArgs e)
		{
			this.OnOpenDeviceClick(sender, e);
		}

		/// <summary>Resets the controller with the reset timeout and the GPIO power-on reset option.</summary>
		private void OnResetDeviceClick(object sender, EventArgs e)
		{
			int timeout;
			int.TryParse(this.HostBox.Text, out timeout);
			bool ok = this.Link != null && this.Link.Reboot(timeout, this.ExportOption.Checked);
			this.StatusMessage.Text = ok ? this.Link.Identity() : "Reset device fail";
		}
		#endregion
	}
}
