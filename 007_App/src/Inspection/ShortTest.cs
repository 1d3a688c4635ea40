/*
 * Runs a full short test over CD and CS channels with separate thresholds. StartFullShort gets the
 * settings value plus the CD and CS thresholds, and a single report returns all CD values followed
 * by all CS values. Each channel in the layout's two spans is marked tested and passes when its
 * value is at least its own threshold. The layout read from the device is kept on the job and
 * given to ShortResult, which lists each channel's status and the tested values. A refused start
 * makes Evaluate return null.
 */
using System;
using System.Text;
using CheckFramework;
using ChannelProfiles;
using Capture;
using Control;

namespace Inspection
{
    class ShortTest : WorkerJob
    {
        private Checks3.ShortTest settings;
        /// <summary>
        /// Refreshed from the device on each Evaluate and handed to the result.
        /// </summary>
        private ChannelRange layout;

        public ShortTest(Checks3.ShortTest shortSettings)
            : base("Short test")
        {
            this.settings = shortSettings;
        }

        public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;

            this.layout = device.Layout();

            int csStart = this.layout.CsStart;
            int csEnd = this.layout.CsEnd;
            int cdStart = this.layout.CdStart;
            int cdEnd = this.layout.CdEnd;
            int cdCount = this.layout.CdCount;
            int csCount = this.layout.CsCount;

            // Value and state arrays cover the full counts and are indexed by channel number; raw
            // holds the CD and CS values back to back.
            ushort[] cdValues = new ushort[cdCount];
            ushort[] csValues = new ushort[csCount];
            ushort[] raw = new ushort[cdCount + csCount];
            ChannelState[] cdStates = new ChannelState[cdCount];
            ChannelState[] csStates = new ChannelState[csCount];

            // Every channel starts untested, so only the layout spans are reported as Pass or
            // Fail.
            for (int x = 0; x < cdCount; x++)
            {
                cdStates[x].Tested = false;
            }

            for (int x = 0; x < csCount; x++)
            {
                csStates[x].Tested = false;
            }

            if (device.Commands().StartFullShort(this.settings.Settings(), this.settings.GetCdThreshold(), this.settings.GetCsThreshold()))
            {
                bool passed;
                // 4 header bytes plus two bytes for each CD and CS channel; with 12 CD and 8 CS
                // channels that is 44 bytes.
                byte[] response = device.Commands().ReadReport(out passed, 4 + (cdCount + csCount) * 2);

                // The copy takes the host's byte order for each value. After the 4-byte header,
                // the first cdCount values go to cdValues and the rest, from byte offset cdCount *
                // 2, go to csValues.
                Buffer.BlockCopy(response, 4, raw, 0, raw.Length * 2);
                Buffer.BlockCopy(raw, 0, cdValues, 0, cdValues.Length * 2);
                Buffer.BlockCopy(raw, cdValues.Length * 2, csValues, 0, csValues.Length * 2);

                for (int x = cdStart; x <= cdEnd; x++)
                {
                    cdStates[x].Tested = true;
                    // CD channels use GetCdThreshold: with a threshold of 200, 200 passes and 199
                    // fails.
                    cdStates[x].Passed = cdValues[x] >= this.settings.GetCdThreshold();
                    // passed starts as the read flag from ReadReport, and any failing channel
                    // clears it.
                    passed &= cdStates[x].Passed;
                }

                for (int x = csStart; x <= csEnd; x++)
                {
                    csStates[x].Tested = true;
                    // CS channels are judged against their own threshold.
                    csStates[x].Passed = csValues[x] >= this.settings.GetCsThreshold();
                    passed &= csStates[x].Passed;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new ShortResult(device, this.layout, this, passed, cdStates, csStates, cdValues, csValues);
            }

            // Null when StartFullShort returns false.
            return null;
        }

        public class ShortResult : WorkerJob.InspectionResult
        {
            public Checks3.ShortTest Thresholds;
            public ChannelRange Layout;
            public ushort[] CdResistances;
            public ChannelState[] CdChannels;
            public ChannelState[] CsChannels;
            public ushort[] CsResistances;

            public ShortResult(PenDevice device, ChannelRange channelLayout, ShortTest test, bool passed, ChannelState[] cdStates, ChannelState[] csStates, ushort[] cdValues, ushort[] csValues)
                : base(test.Name(), device, passed, TestCategory.Status, false, "")
            {
                this.Layout = channelLayout;
                this.Thresholds = test.settings;
                this.CdChannels = cdStates;
                this.CsChannels = csStates;
                this.CdResistances = cdValues;
                this.CsResistances = csValues;
            }

            /// <summary>
            /// level is not read, so the output is always complete: the status of each CD and CS
            /// channel, then the tested values of each span.
            /// </summary>
            public override string Report(int level)
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("# " + ((IReportItem.IResultInfo)this).Title());
                text.AppendLine(this.Passed() ? "Pass" : "Fail");
                text.AppendLine("## Status");
                text.AppendLine("## Cd Short");

                for (int i = this.Layout.CdStart; i <= this.Layout.CdEnd; i++)
                {
                    if (this.CdChannels[i].Tested && this.CdChannels[i].Passed)
                    {
                        text.Append("Pass, ");
                    }
                    else if (this.CdChannels[i].Tested && !this.CdChannels[i].Passed)
                    {
                        text.Append("Fail, ");
                    }
                    else
                    {
                        text.Append("Not Test Channel, ");
                    }
                }
                text.AppendLine();

                text.AppendLine("## Cs Short");
                // The CS span for the status list comes from the device, while the value list
                // below uses the stored layout.
                for (int i = ((IReportItem.IResultInfo)this).Device().CsStart(); i <= ((IReportItem.IResultInfo)this).Device().CsEnd(); i++)
                {
                    if (this.CsChannels[i].Tested && this.CsChannels[i].Passed)
                    {
                        text.Append("Pass, ");
                    }
                    else if (this.CsChannels[i].Tested && !this.CsChannels[i].Passed)
                    {
                        text.Append("Fail, ");
                    }
                    else
                    {
                        text.Append("Not Test Channel, ");
                    }
                }
                text.AppendLine();

                text.AppendLine("## Cd Resistance");
                // Copies out only CdStart to CdEnd; with CdStart 0 and CdEnd 3 the line has four
                // values.
                ushort[] array = new ushort[this.Layout.CdEnd + 1 - this.Layout.CdStart];
                Array.Copy(this.CdResistances, this.Layout.CdStart, array, 0, array.Length);
                text.AppendLine(string.Join(",", array));

                text.AppendLine("## Cs Resistance");
                ushort[] array2 = new ushort[this.Layout.CsEnd + 1 - this.Layout.CsStart];
                Array.Copy(this.CsResistances, this.Layout.CsStart, array2, 0, array2.Length);
                text.AppendLine(string.Join(",", array2));
                text.AppendLine();
                return text.ToString();
            }

            public override string FailureReport()
            {
                // The full report, since Report ignores level.
                return Report(2);
            }
        }
    }
}
