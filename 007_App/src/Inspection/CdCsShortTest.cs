/*
 * Runs a combined short test over CD and CS channels. It reads the channel layout from the device,
 * starts the short measurement with a CD and a CS threshold, and reads one report that holds all
 * CD values followed by all CS values. Each channel in the layout's CD and CS spans is marked
 * tested and passes when its value is at least its threshold. The layout is stored on the job and
 * handed to the result, whose report lists each channel's status and the tested values. If the
 * start command fails, Evaluate returns null instead of a result.
 */
using System;
using System.Text;
using CheckFramework;
using ChannelProfiles;
using Capture;
using Control;

namespace Inspection
{
    class CdCsShortTest : WorkerJob
    {
        private Checks3.CdCsShortTest settings;
        /// <summary>
        /// Set on each Evaluate call from the device and passed on to the result.
        /// </summary>
        private ChannelRange layout;

        public CdCsShortTest(Checks3.CdCsShortTest shortSettings)
            : base("CD CS short test")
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

            // cdValues and csValues span the full counts and are indexed by channel number; raw
            // holds both sets back to back.
            ushort[] cdValues = new ushort[cdCount];
            ushort[] csValues = new ushort[csCount];
            ushort[] raw = new ushort[cdCount + csCount];
            ChannelState[] cdStates = new ChannelState[cdCount];
            ChannelState[] csStates = new ChannelState[csCount];

            // Every channel starts untested, and only the layout spans are set to tested after a
            // good read, so the report shows the rest as Not Test Channel.
            for (int y = 0; y < cdCount; y++)
            {
                cdStates[y].Tested = false;
            }

            for (int y = 0; y < csCount; y++)
            {
                csStates[y].Tested = false;
            }

            // Settings() serves as the CD threshold here and in the channel checks below.
            if (device.Commands().StartShort(this.settings.Settings(), this.settings.GetCsThreshold()))
            {
                bool passed;
                // 4 header bytes plus two bytes per channel of both kinds; with 10 CD and 6 CS
                // channels that is 36 bytes.
                byte[] response = device.Commands().ReadReport(out passed, 4 + (cdCount + csCount) * 2);

                // A failed read gives a failed result with no channels tested.
                if (response == null)
                {
                    return new CdCsShortResult(device, this.layout, this, false, cdStates, csStates, cdValues, csValues);
                }
                // Buffer.BlockCopy copies raw bytes, so each value takes the host's byte order.
                // The 4-byte header is skipped, the first cdCount values become cdValues, and the
                // rest, from byte offset cdCount * 2, become csValues.
                Buffer.BlockCopy(response, 4, raw, 0, raw.Length * 2);
                Buffer.BlockCopy(raw, 0, cdValues, 0, cdValues.Length * 2);
                Buffer.BlockCopy(raw, cdValues.Length * 2, csValues, 0, csValues.Length * 2);

                for (int y = cdStart; y <= cdEnd; y++)
                {
                    cdStates[y].Tested = true;
                    // A channel passes at or above its threshold: with a threshold of 100, 100
                    // passes and 99 fails.
                    cdStates[y].Passed = cdValues[y] >= this.settings.Settings();
                    // passed begins as the flag from ReadReport, so a false read flag stays a fail
                    // whatever the channels show.
                    passed &= cdStates[y].Passed;
                }

                for (int y = csStart; y <= csEnd; y++)
                {
                    csStates[y].Tested = true;
                    csStates[y].Passed = csValues[y] >= this.settings.GetCsThreshold();
                    passed &= csStates[y].Passed;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new CdCsShortResult(device, this.layout, this, passed, cdStates, csStates, cdValues, csValues);
            }

            // Null when the device refused to start; callers get no result object in that case.
            return null;
        }

        public class CdCsShortResult : WorkerJob.InspectionResult
        {
            public Checks3.CdCsShortTest Thresholds;
            public ChannelRange Layout;
            public ushort[] CdResistances;
            public ChannelState[] CdChannels;
            public ChannelState[] CsChannels;
            public ushort[] CsResistances;

            public CdCsShortResult(PenDevice device, ChannelRange channelLayout, CdCsShortTest test, bool passed, ChannelState[] cdStates, ChannelState[] csStates, ushort[] cdValues, ushort[] csValues)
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
            /// The level argument is not read, so every call gives the full text: the status of
            /// each channel in both spans, then the tested values of each span.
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
                // The CS span here comes from the device, while the CD loop uses the stored
                // layout.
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
                // Copies out only CdStart to CdEnd; with CdStart 2 and CdEnd 5 the line has four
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
                // The full report, since Report ignores its level.
                return Report(2);
            }
        }
    }
}
