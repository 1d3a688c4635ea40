/*
 * The Run button's job: App.Monitor.TestConfig's sequence runs on the open device in measurement
 * mode, one grid row per test item (PASS / FAIL and its name), "Stop If any Fail" ends it at the
 * first failure; the PASS / FAIL / Total counters, the message boxes behind the grid and the logs
 * follow, then the exit rule ("Exit MP Tool": If Pass / If Finished). Logs: the daily log (log
 * path), the per-panel log named by the detailed file-name formats (in PASS / FAIL folders unless
 * "w/o PASS/FAIL Classify"), the PNL log (005_LogFormat) with "PNL Write", and errors in
 * MpTool_Error_Log.txt (Common.ErrorLogHelper).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using App.ParameterLinks;
using C;
using Common;
using DeltaTest.Controls;
using LogFormat;

namespace App.Monitor
{
	internal partial class MainForm
	{
		private int PassCount;

		private int FailCount;

		/// <summary>Runs the test sequence once; false when it did not pass (or could not run).</summary>
		internal bool RunSequence()
		{
			Acquisition device = this.Link as Acquisition;
			if (this.IsRunning)
				return false;
			if (device == null || this.CalibrationState == null)
			{
				this.SetStatus(device == null ? "No device" : "No test config", Color.Red, true);
				this.OnRunFinished(false);
				return false;
			}
			if (!this.ReadBarcode())
			{
				this.OnRunFinished(false);
				return false;
			}
			this.IsRunning = true;
			this.RunButton.Enabled = false;
			this.SetStatus("Testing...", Color.Yellow, false);
			this.Grid.Rows.Clear();
			this.StripsToTestConfig();
			this.SequenceStripsToTestConfig();

			DateTime start = DateTime.Now;
			StringBuilder log = new StringBuilder();
			StringBuilder fails = new StringBuilder();
			// The PNL log's lines in the form its parser reads: the item's name, its result and, for
			// a failed item, its values (up to a "(", which the parser would take as the name's end).
			StringBuilder pnlLines = new StringBuilder();
			ResultOfPNL pnl = new ResultOfPNL();
			bool passed = true;
			// One result: its log line, its grid row and, when it failed, its details in the failure text.
			Action<string, bool, string, string> record = (name, ok, message, details) =>
			{
				string line = ">> " + name + ", " + (ok ? "PASS" : "FAIL") + (string.IsNullOrEmpty(message) ? "" : ": " + message);
				log.AppendLine(line);
				int row = this.Grid.Rows.Add(ok ? "PASS" : "FAIL", name);
				this.Grid.Rows[row].DefaultCellStyle.ForeColor = ok ? Color.Green : Color.Red;
				if (!ok)
					fails.AppendLine(">> " + name + ", FAIL\r\n" + details);
				pnlLines.AppendLine(ok ? ">> " + name + ", PASS" : line.Split('(')[0]);
			};
			Action<string, bool, string> report = (name, ok, message) => record(name, ok, message, message);
			try
			{
				passed = this.RunStationSteps(true, report);
				device.EnterMode(device.Modes().MeasurementMode(), 100, 5);
				foreach (ReportEntry entry in this.CalibrationState.BuildReport())
				{
					if (!passed && this.EnableOption.Checked)
						break;
					IMapView item = entry as IMapView;
					if (item == null)
						continue;
					IMapView.TestOutcome outcome = item.Execute(device, this.Wire);
					bool ok = outcome != null && outcome.Passed();
					string message = outcome == null ? "No result" : outcome.Message();
					record(item.GetName(), ok, message, ok || outcome == null ? message : outcome.GetFailureDetails());
					if (outcome != null)
						log.AppendLine(outcome.ToReport(1));
					if (ok)
						continue;
					passed = false;
					if (item.GetName().ToLower().Contains("short"))
						pnl.ResultOfShort = ResultOfPNL.Short.Short;
					else if (item.GetName().Contains("open"))
						pnl.ResultOfOpen = ResultOfPNL.Open.ManyOpen;
					else if (item.GetName().StartsWith("Line to Line"))
						pnl.ResultOfL2LCheck = ResultOfPNL.L2LCheck.DIFFAbnormal;
					else
						pnl.ResultOfCheckFailure = ResultOfPNL.CheckFailure.Abnormal;
					if (this.EnableOption.Checked)
						break;
				}
				device.RestorePreviousMode(100, 5);
				if (passed || !this.EnableOption.Checked)
					passed &= this.RunStationSteps(false, report);
			}
			catch (Exception ex)
			{
				passed = false;
				string line = ">> Exception, FAIL: " + ex.Message;
				log.AppendLine(line);
				pnlLines.AppendLine(line.Split('(')[0]);
				pnl.ResultOfConnectionFailure = ResultOfPNL.ConnectionFailure.Abnormal;
				ErrorLogHelper.WriteErrorLog(ex.ToString());
			}
			if (this.Grid.Rows.Count == 0)
				log.AppendLine("No items are tested. <<");

			if (passed) this.PassCount++; else this.FailCount++;
			this.TotalCount = this.PassCount + this.FailCount;
			this.RateLabel.Text = string.Format("{0:0.0}% ({1})\r\n{2:0.0}% ({3})\r\n{4}", 100.0 * this.PassCount / this.TotalCount, this.PassCount,
				100.0 * this.FailCount / this.TotalCount, this.FailCount, this.TotalCount);
			this.DetailText.Text = fails.ToString();
			this.RawText.Text = log.ToString();
			try
			{
				this.WriteLogs(start, passed, log.ToString(), pnlLines.ToString(), pnl);
			}
			catch (Exception ex)
			{
				ErrorLogHelper.WriteErrorLog(ex.ToString());
			}

			this.IsRunning = false;
			this.SetStatus(passed ? "PASS" : "FAIL", passed ? Color.Lime : Color.Red, !passed);
			this.RunButton.Enabled = passed || !this.AutoScrollOption.Checked;
			this.OnRunFinished(passed);
			if (this.IntervalBox.SelectedIndex == 2 || (this.IntervalBox.SelectedIndex == 1 && passed))
				this.Close();
			return passed;
		}

		/// <summary>
		/// Autorun: a ZALNOZA device that arrives while none is open is opened and tested, as Run
		/// does (not while a setting holds an error).
		/// </summary>
		private void AutorunOnArrival(string path)
		{
			if (!this.VerboseOption.Checked || this.Link != null || this.IsRunning)
				return;
			foreach (f.UsbDeviceInfo device in this.SearchBox.Items)
			{
				if (string.Equals(device.Path, path, StringComparison.OrdinalIgnoreCase))
				{
					this.OpenDevice(device);
					if (this.Link != null && this.RunButton.Enabled)
						this.RunSequence();
					return;
				}
			}
		}

		/// <summary>
		/// The strips of the charge-time short test (charge time code, CD / CS thresholds), the delta
		/// check and the discovery / sync tests into the sequence: the delta strip's bands are
		/// L = CS line 0, In, R = last CS line (limits, then the
		/// processed-maximum caps Th1 and Th2 with the minimum counts); a threshold map that does
		/// not load marks its path.
		/// </summary>
		private void SequenceStripsToTestConfig()
		{
			TestConfig c = this.CalibrationState;
			c.ShortTest.SetEnabled(this.LastScan.GetShortTestEnabled());
			c.ShortTest.SetCount(byte.Parse(this.LastScan.GetChargeTimeValue()));
			c.ShortTest.SetCdThreshold((ushort)this.LastScan.GetCdThreshold());
			c.ShortTest.SetCsThreshold((ushort)this.LastScan.GetCsThreshold());

			DeltaTestControl u = this.Uplink;
			c.SmallAreaUniformChk.SetEnabled(u.DeltaTestChecked);
			c.SmallAreaUniformChk.SetContrast((ushort)u.Frames);
			c.SmallAreaUniformChk.SetUpperThreshold((short)u.DeltaLfMax);
			c.SmallAreaUniformChk.SetLowerThreshold((short)u.DeltaLfMin);
			c.SmallAreaUniformChk.SetUpperSlope((short)u.DeltaInMax);
			c.SmallAreaUniformChk.SetLowerSlope((short)u.DeltaInMin);
			c.SmallAreaUniformChk.SetUpperRange((short)u.DeltaRtMax);
			c.SmallAreaUniformChk.SetLowerRange((short)u.DeltaRtMin);
			c.SmallAreaUniformChk.SetFirstStep((short)u.Th1LeftEdge);
			c.SmallAreaUniformChk.SetSecondStep((short)u.Th1Inner);
			c.SmallAreaUniformChk.SetThirdStep((short)u.Th1RightEdge);
			c.SmallAreaUniformChk.SetFourthStep((short)u.Th2LeftEdge);
			c.SmallAreaUniformChk.SetFifthStep((short)u.Th2Inner);
			c.SmallAreaUniformChk.SetSixthStep((short)u.Th2RightEdge);
			c.SmallAreaUniformChk.SetFirstMargin((short)u.LeftEdgeMinCount);
			c.SmallAreaUniformChk.SetSecondMargin((short)u.InnerMinCount);
			c.SmallAreaUniformChk.SetThirdMargin((short)u.RightEdgeMinCount);

			c.DiscoveryTest.SetEnabled(this.SensorB.TestItemChecked);
			if (this.SensorB.TestItemChecked && !LoadMap(() => c.DiscoveryTest.LoadThresholds(this.SensorB.PathText)))
				this.SensorB.MarkPathError("Invalid threshold map");
			c.SyncTest.SetEnabled(this.SensorA.TestItemChecked);
			if (this.SensorA.TestItemChecked && !LoadMap(() => c.SyncTest.LoadFile(this.SensorA.PathText)))
				this.SensorA.MarkPathError("Invalid threshold map");
		}

		/// <summary>A map load that throws (the decryption key refused) counts as not loaded.</summary>
		private static bool LoadMap(Func<bool> load)
		{
			try
			{
				return load();
			}
			catch (Exception ex)
			{
				ErrorLogHelper.WriteErrorLog(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// The per-panel file name: the four detailed formats in order, joined by "_" (the date and
		/// time when none is chosen).
		/// </summary>
		private string PanelFileName(DateTime start, bool passed)
		{
			List<string> parts = new List<string>();
			foreach (ComboBox format in new[] { this.FilterLevelBox, this.FilterSourceBox, this.FilterTargetBox, this.FilterModeBox })
			{
				switch (format.SelectedIndex)
				{
					case 1:
						if (!string.IsNullOrEmpty(this.SerialNumber))
							parts.Add(this.SerialNumber);
						break;
					case 2:
						if (this.ParityOption.Checked)
							parts.Add(this.PortBox.Text);
						break;
					case 3:
						parts.Add(start.ToString("yyMMdd_HHmmss"));
						break;
					case 4:
						parts.Add(start.ToString("yyMMddHHmmss"));
						break;
					case 5:
						parts.Add(passed ? "OK" : "NG");
						break;
				}
			}
			if (parts.Count == 0)
				parts.Add(start.ToString("yyMMdd_HHmmss"));
			return string.Join("_", parts.ToArray());
		}

		/// <summary>
		/// One line per run in the daily log, the run's whole log in the per-panel file beside it
		/// and, with "PNL Write", the PNL log of the run; nothing when the log is disabled.
		/// </summary>
		private void WriteLogs(DateTime start, bool passed, string log, string pnlLines, ResultOfPNL pnl)
		{
			if (this.BaudBox.SelectedIndex == 2)
				return;
			string daily = this.ProfileSource.Text.Trim();
			if (daily == "")
				daily = "Log_" + start.ToString("yyyyMMdd") + ".txt";
			string folder = Path.GetDirectoryName(Path.GetFullPath(daily));
			Directory.CreateDirectory(folder);
			string name = this.PanelFileName(start, passed);
			File.AppendAllText(daily, string.Format("{0:yyyy/MM/dd HH:mm:ss}, {1}, {2}, {3}\r\n", start, name, passed ? "PASS" : "FAIL",
				this.Link == null ? "" : this.Link.Identity()));

			if (this.BaudBox.SelectedIndex == 0)
				folder = Path.Combine(folder, passed ? "PASS" : "FAIL");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, name + ".txt"), log);

			if (!this.FlowOption.Checked)
				return;
			int defects = 0;
			string inf = "", data = "", dft = "";
			foreach (string line in pnlLines.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (line.StartsWith(">> "))
					LogPnl.ContentToPnl(line, defects, inf, data, dft, out defects, out inf, out data, out dft);
			}
			Acquisition device = this.Link as Acquisition;
			string result = pnl.JudgeTestResultOfPNL(this.SerialNumber ?? "");
			LogPnl.LogTitle(name, log, this.SerialNumber ?? "", this.Link == null ? "" : this.Link.FirmwareVersion(), this.CalibrationState.TpModel,
				device == null ? 0 : device.CsStart(), device == null ? 0 : device.CsEnd(), device == null ? 0 : device.CdStart(), device == null ? 0 : device.CdEnd(),
				defects, inf, data, dft, out inf, out data, out dft, result);
			File.WriteAllText(Path.Combine(folder, name + ".pnl"), inf + data + dft);
		}
	}
}
