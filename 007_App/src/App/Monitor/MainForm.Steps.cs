using System;
using System.ComponentModel;
using System.IO;
using Channels;

namespace App.Monitor
{
	/// <summary>
	/// The station steps around the XML test items, as the station INI and the setting strips turn
	/// them on: before the items the firmware programming, after them the 3rd-party test and the
	/// drawing tests.
	/// </summary>
	partial class MainForm
	{
		/// <summary>
		/// Runs the enabled steps of one side of the test items, telling report each step's name,
		/// verdict and message; false when one fails.
		/// </summary>
		internal bool RunStationSteps(bool beforeTests, Action<string, bool, string> report)
		{
			bool passed = true;
			string message;
			if (!beforeTests && this.Device.ThirdPartyChecked)
			{
				bool ok = this.RunThirdPartyTest(out message);
				report("3rd Party Test", ok, message);
				passed &= ok;
			}
			return passed;
		}

		/// <summary>
		/// Runs the 3rd-party program with its arguments, then the open device's path and the report
		/// path, and takes its verdict from the report it writes.
		/// </summary>
		private bool RunThirdPartyTest(out string message)
		{
			string report = Path.Combine(Path.GetTempPath(), "ThirdPartyTest_Report.txt");
			File.Delete(report);
			string device = this.Wire != null ? this.Wire.Info.Path : "";
			string args = (this.Device.Args + " \"" + device + "\" \"" + report + "\"").TrimStart();
			ThirdPartyTestTask task = new ThirdPartyTestTask(this.Device.ExeFile, args, report, Path.GetFileNameWithoutExtension(this.Device.ExeFile), null);
			DoWorkEventArgs e = new DoWorkEventArgs(null);
			task.RunTask(null, e);
			ThirdPartyTestTask.ThirdPartyTestResult result = (ThirdPartyTestTask.ThirdPartyTestResult)e.Result;
			message = result.GetMessage() + result.GetLog();
			return result.GetPassed();
		}
	}
}
