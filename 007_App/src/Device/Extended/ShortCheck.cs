/*
 * Runs a short test on the CD and CS channels and records per-channel pass states and readings.
 * Evaluate issues the device's short-test command with the settings' definition and limits, then
 * reads back one 16-bit value per channel. It marks each channel in the device range as tested and
 * as passed or failed. ShortResult keeps the layout, readings and states, and renders them as a
 * status and resistance report.
 */
namespace Device.Extended
{
	class ShortCheck : global::ChannelProfiles.WorkerJob
	{
		private global::Checks.ShortTest settings;

		/// <summary>
		/// Set on each Evaluate call and handed to the result as its layout.
		/// </summary>
		private global::Control.ChannelRange channelRange;

		public ShortCheck(global::Checks.ShortTest t)
			: base("Short test")
		{
			settings = t;
		}

		public override global::ChannelProfiles.WorkerJob.JobResult Evaluate(global::Control.DeviceConnection connection, global::CheckFramework.IDeviceBridge bridge)
		{
			global::CheckFramework.TouchDevice device = connection as global::CheckFramework.TouchDevice;
			channelRange = device.GetChannelRange();
			int csStart = channelRange.CsStart;
			int csEnd = channelRange.CsEnd;
			int cdStart = channelRange.CdStart;
			int cdEnd = channelRange.CdEnd;
			int cdCount = channelRange.CdCount;
			int csCount = channelRange.CsCount;
			ushort[] cdValues = new ushort[cdCount];
			ushort[] csValues = new ushort[csCount];
			ushort[] rawValues = new ushort[cdCount + csCount];
			global::Capture.ChannelState[] cdChannels = new global::Capture.ChannelState[cdCount];
			global::Capture.ChannelState[] csChannels = new global::Capture.ChannelState[csCount];
			// Each channel starts as not tested, so channels outside the start-to-end range report
			// as Not Test Channel.
			for (int i = 0; i < cdCount; i++)
			{
				cdChannels[i].Tested = false;
			}
			for (int j = 0; j < csCount; j++)
			{
				csChannels[j].Tested = false;
			}
			if (device.GetCommands().RunShortTest(settings.GetDefinition(), settings.MinValue(), settings.MaxValue()))
			{
				bool readOk;
				// The reply has a four-byte header followed by two bytes per channel, CD values
				// first: with 10 CD and 20 CS channels the read is 64 bytes, with CD values at
				// bytes 4 to 23 and CS values at 24 to 63.
				System.Buffer.BlockCopy(device.GetCommands().ReadData(out readOk, 4 + (cdCount + csCount) * 2), 4, rawValues, 0, rawValues.Length * 2);
				System.Buffer.BlockCopy(rawValues, 0, cdValues, 0, cdValues.Length * 2);
				System.Buffer.BlockCopy(rawValues, cdValues.Length * 2, csValues, 0, csValues.Length * 2);
				for (int k = cdStart; k <= cdEnd; k++)
				{
					cdChannels[k].Tested = true;
					// A CD channel passes when its reading is at least MinValue, while a CS
					// channel below is compared against MaxValue.
					cdChannels[k].Passed = (cdValues[k] >= settings.MinValue());
				}
				for (int l = csStart; l <= csEnd; l++)
				{
					csChannels[l].Tested = true;
					csChannels[l].Passed = (csValues[l] >= settings.MaxValue());
				}
				// The overall pass flag is the read status, not the per-channel outcomes, which
				// are kept only in the channel arrays.
				return new ShortResult(device, channelRange, this, readOk, cdChannels, csChannels, cdValues, csValues);
			}
			// When the short-test command reports failure, no result is built and null is
			// returned.
			return null;
		}

		public class ShortResult : global::ChannelProfiles.WorkerJob.JobResult
		{
			public global::Checks.ShortTest Settings;

			public global::Control.ChannelRange Layout;

			public ushort[] CdResistances;

			public ushort[] CsResistances;

			public global::Capture.ChannelState[] CdChannels;

			public global::Capture.ChannelState[] CsChannels;

			public ShortResult(global::CheckFramework.TouchDevice device, global::Control.ChannelRange range, ShortCheck check, bool passed, global::Capture.ChannelState[] cdChannels, global::Capture.ChannelState[] csChannels, ushort[] cdResistances, ushort[] csResistances)
				: base(check.GetName(), device, passed, global::Capture.TestCategory.General, false, "")
			{
				Layout = range;
				Settings = check.settings;
				CdChannels = cdChannels;
				CsChannels = csChannels;
				CdResistances = cdResistances;
				this.CsResistances = csResistances;
			}

			public override string BuildReport(int t)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendLine("# " + ((global::Capture.IReportItem.IResultInfo)this).GetTitle());
				stringBuilder.AppendLine(IsPassed() ? "Pass" : "Fail");
				stringBuilder.AppendLine("## Status");
				stringBuilder.AppendLine("## Cd Short");
				for (int i = Layout.CdStart; i <= Layout.CdEnd; i++)
				{
					if (CdChannels[i].Tested && CdChannels[i].Passed)
					{
						stringBuilder.Append("Pass, ");
					}
					else if (CdChannels[i].Tested && !CdChannels[i].Passed)
					{
						stringBuilder.Append("Fail, ");
					}
					else
					{
						stringBuilder.Append("Not Test Channel, ");
					}
				}
				stringBuilder.AppendLine();
				stringBuilder.AppendLine("## Cs Short");
				// The CS rows follow the device's CS range, while the CD rows above follow the
				// stored layout.
				for (int j = ((global::Capture.IReportItem.IResultInfo)this).GetDevice().GetCsStart(); j <= ((global::Capture.IReportItem.IResultInfo)this).GetDevice().GetCsEnd(); j++)
				{
					if (CsChannels[j].Tested && CsChannels[j].Passed)
					{
						stringBuilder.Append("Pass, ");
					}
					else if (CsChannels[j].Tested && !CsChannels[j].Passed)
					{
						stringBuilder.Append("Fail, ");
					}
					else
					{
						stringBuilder.Append("Not Test Channel, ");
					}
				}
				stringBuilder.AppendLine();
				stringBuilder.AppendLine("## Cd Resistance");
				// Only the tested range is printed: CdStart 2 and CdEnd 5 give four values copied
				// from index 2.
				ushort[] cdValues = new ushort[Layout.CdEnd + 1 - Layout.CdStart];
				System.Array.Copy(CdResistances, Layout.CdStart, cdValues, 0, cdValues.Length);
				stringBuilder.AppendLine(string.Join(",", cdValues));
				stringBuilder.AppendLine("## Cs Resistance");
				ushort[] csValues = new ushort[Layout.CsEnd + 1 - Layout.CsStart];
				System.Array.Copy(this.CsResistances, Layout.CsStart, csValues, 0, csValues.Length);
				stringBuilder.AppendLine(string.Join(",", csValues));
				stringBuilder.AppendLine();
				return stringBuilder.ToString();
			}

			public override string Summarize()
			{
				return BuildReport(2);
			}
		}
	}
}
