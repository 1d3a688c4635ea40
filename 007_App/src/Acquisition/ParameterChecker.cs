/*
 * Builds a plain-text parameter check report for the connected device by reading settings from the
 * configuration store and flagging zero or out-of-range values. BuildReport writes a header and
 * checks three top-level settings. It then appends the hopping section from CheckHopping, which
 * updates the same warning and error counters by reference. A setting that cannot be found is
 * skipped rather than reported.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Capture;
using CheckFramework;
using Control;

namespace Acquisition
{
	internal class ParameterChecker : CheckerBase
	{
		public ParameterChecker(ConfigStore n, DeviceConnection o) : base(n, o)
		{
		}

		public override string BuildReport()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Both counters go to CheckHopping by reference, so hopping findings also decide
			// whether "Check OK" is printed.
			int warnings = 0;
			int errors = 0;
			stringBuilder.AppendLine("# " + base.Connection().DeviceName() + " Parameter Check");
			stringBuilder.AppendLine("# " + DateTime.Now.ToString("s"));
			stringBuilder.AppendLine("# GUI " + Application.ProductVersion);
			stringBuilder.AppendLine("# " + base.Connection().DeviceInfo());
			stringBuilder.AppendLine();
			ConfigNode boostHv = base.Config().FindNode("Boost HV", "ENABLE_BOOSTHV", true);
			// If the node is missing, the lifted comparison of null with 0 is false, so no error
			// is added.
			if (boostHv?.Value() == 0L) {
				stringBuilder.AppendLine("Error(" + ((ParameterReading)boostHv).FullName() + "): HV Booster is not enabled.");
				errors++;
			}
			ConfigNode watchdog = base.Config().FindNode("Watchdog", "ENABLE_WATCHDOG", true);
			if (watchdog?.Value() == 0L) {
				stringBuilder.AppendLine("Warning(" + ((ParameterReading)watchdog).FullName() + "): The watchdog counter is not enabled.");
				warnings++;
			}
			ConfigNode autoCal = base.Config().FindNode("Auto Calibration", "AUTOCAL_TMCST_AUTO", true);
			// Values of 128 or more warn: 127 passes and 128 warns. A missing node compares as
			// false.
			if (autoCal?.Value() >= 128L) {
				stringBuilder.AppendLine("Warning(" + ((ParameterReading)autoCal).FullName() + "): Slow auto-K by large AUTOCAL_TMCST_AUTO (8913 only).");
				warnings++;
			}
			stringBuilder.Append(CheckHopping(ref warnings, ref errors));
			// Only the sum is tested here. The separate counts are never written into the report.
			if (errors + warnings == 0) {
				stringBuilder.AppendLine("Check OK");
			}
			stringBuilder.AppendLine();
			return stringBuilder.ToString();
		}

		private string CheckHopping(ref int warnings, ref int errors)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// When hopping is disabled the method returns after one warning, skipping all group
			// checks. If ENABLE is missing, the checks continue.
			if (base.Config().FindNode("Hopping", "ENABLE", true)?.Value() == 0L)
			{
				stringBuilder.AppendLine("Warning: Hopping.ENABLE not set.");
				warnings++;
				return stringBuilder.ToString();
			}
			ConfigNode hoppingNum = base.Config().FindNode("Hopping", "HOPPING_NUM", true);
			if (hoppingNum?.Value() == 0L)
			{
				stringBuilder.AppendLine("Warning: Hopping.HOPPING_NUM is 0.");
				warnings++;
			}
			// The loop count comes from HOPPING_NUM, and a missing node gives zero passes. For
			// example, a value of 3 checks Group0, Group1 and Group2.
			for (int groupCount = (int)(hoppingNum?.Value() ?? 0L), i = 0; i < groupCount; i++)
			{
				string group = "Group" + i;
				ConfigNode burstTime = base.Config().FindNode(group, "BURST_TIME", true);
				// The loop stops at the first group with no BURST_TIME node, so later numbered
				// groups are left unchecked.
				if (burstTime == null)
				{
					break;
				}
				if (burstTime.Value() == 0L)
				{
					stringBuilder.AppendLine("Error (" + ((ParameterReading)burstTime).FullName() + "): Burst time shall not be 0.");
					errors++;
				}
				ConfigNode threshold = base.Config().FindNode(group, "THRESHOLD", true);
				if (threshold?.Value() == 0L)
				{
					stringBuilder.AppendLine("Error (" + ((ParameterReading)threshold).FullName() + "): Threshold shall not be 0.");
					errors++;
				}
				ConfigNode da = base.Config().FindNode(group, "DA1_DA2", true);
				if (da?.Value() == 0L)
				{
					stringBuilder.AppendLine("Error (" + ((ParameterReading)da).FullName() + "): DA values shall not be 0.");
					errors++;
				}
				ConfigNode b0 = base.Config().FindNode(group, "IIR1_B0", true);
				if (b0?.Value() == 0L)
				{
					stringBuilder.AppendLine("Error(" + ((ParameterReading)b0).FullName() + "): B0 shall not be 0.");
					errors++;
				}
			}
			// GroupN is checked once after the numbered groups. If it has no BURST_TIME node, its
			// remaining checks are skipped.
			ConfigNode groupNBurstTime = base.Config().FindNode("GroupN", "BURST_TIME", true);
			if (groupNBurstTime == null)
			{
				return stringBuilder.ToString();
			}
			if (groupNBurstTime.Value() == 0L)
			{
				stringBuilder.AppendLine("Error(" + ((ParameterReading)groupNBurstTime).FullName() + "): Burst time shall not be 0.");
				errors++;
			}
			ConfigNode groupNThreshold = base.Config().FindNode("GroupN", "THRESHOLD", true);
			if (groupNThreshold?.Value() == 0L)
			{
				stringBuilder.AppendLine("Error(" + ((ParameterReading)groupNThreshold).FullName() + "): Thershold shall not be 0.");
				errors++;
			}
			if (base.Config().FindNode("GroupN", "DA1_DA2", true)?.Value() == 0L)
			{
				// This message and the next use a fixed label instead of the node's FullName.
				stringBuilder.AppendLine("Error(Hopping.GroupN.DA1_DA2): DA values shall not be 0.");
				errors++;
			}
			if (base.Config().FindNode("GroupN", "IIR1_B0", true)?.Value() == 0L)
			{
				stringBuilder.AppendLine("Error(Hopping.GroupN.IIR1_B0): B0 shall not be 0.");
				errors++;
			}
			return stringBuilder.ToString();
		}
	}
}
