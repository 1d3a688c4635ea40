/*
 * Runs a short test on the CS channels only. It starts the shared short measurement with a CD
 * threshold of zero, reads the combined report and keeps the CS values that follow all the CD
 * values. Channels in the layout's CS span are marked tested and pass when their value is at least
 * GetCsThreshold. The layout is stored on the job and passed to the result, which reports each
 * channel's status and the tested values. If the start command is refused, Evaluate returns null.
 */
using System;
using System.Text;
using CheckFramework;
using Capture;
using Control;
using ChannelProfiles;

namespace Inspection
{
    class CsShortTest : WorkerJob
    {
        private Checks3.CsShortTest2 settings;
        /// <summary>
        /// Refreshed from the device on each Evaluate and handed to the result.
        /// </summary>
        private ChannelRange layout;

        public CsShortTest(Checks3.CsShortTest2 shortSettings)
            : base("CS short test")
        {
            this.settings = shortSettings;
        }

        public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;

            this.layout = device.Layout();

            int csStart = this.layout.CsStart;
            int csEnd = this.layout.CsEnd;
            int cdCount = this.layout.CdCount;
            int csCount = this.layout.CsCount;

            ushort[] resistances = new ushort[csCount];
            ushort[] raw = new ushort[cdCount + csCount];
            ChannelState[] states = new ChannelState[csCount];

            // Every CS channel starts untested, so channels outside the span show as Not Test
            // Channel.
            for (int y = 0; y < csCount; y++)
            {
                states[y].Tested = false;
            }

            // Zero goes in as the CD threshold and GetCsThreshold as the CS threshold.
            if (device.Commands().StartShort(0, this.settings.GetCsThreshold()))
            {
                bool passed;
                // The report holds both channel sets: 4 + (cdCount + csCount) * 2 bytes.
                byte[] response = device.Commands().ReadReport(out passed, 4 + (cdCount + csCount) * 2);

                Buffer.BlockCopy(response, 4, raw, 0, raw.Length * 2);
                // CS values follow all CD values, so the copy starts at byte cdCount * 2: with 3
                // CD and 2 CS channels, raw[3] and raw[4] become resistances[0] and
                // resistances[1].
                Buffer.BlockCopy(raw, cdCount * 2, resistances, 0, resistances.Length * 2);

                for (int y = csStart; y <= csEnd; y++)
                {
                    states[y].Tested = true;
                    // At or above GetCsThreshold passes; one below fails.
                    states[y].Passed = resistances[y] >= this.settings.GetCsThreshold();
                    passed &= states[y].Passed;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new CsShortResult(device, this.layout, this, passed, states, resistances);
            }

            // Null when StartShort returns false.
            return null;
        }

        public class CsShortResult : WorkerJob.InspectionResult
        {
            public Checks3.CsShortTest2 Thresholds;
            public ChannelRange Layout;
            public ushort[] Resistances;
            public ChannelState[] Channels;

            public CsShortResult(PenDevice device, ChannelRange channelLayout, CsShortTest test, bool passed, ChannelState[] states, ushort[] resistances)
                : base(test.Name(), device, passed, TestCategory.Status, false, "")
            {
                this.Layout = channelLayout;
                this.Thresholds = test.settings;
                this.Channels = states;
                this.Resistances = resistances;
            }

            /// <summary>
            /// level is not read. The status loop takes the CS span from the device, and the value
            /// line takes it from the stored layout.
            /// </summary>
            public override string Report(int level)
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("# " + ((IReportItem.IResultInfo)this).Title());
                text.AppendLine(this.Passed() ? "Pass" : "Fail");
                text.AppendLine("## Status");
                text.AppendLine("## Cs Short");

                for (int i = ((IReportItem.IResultInfo)this).Device().CsStart(); i <= ((IReportItem.IResultInfo)this).Device().CsEnd(); i++)
                {
                    if (this.Channels[i].Tested && this.Channels[i].Passed)
                    {
                        text.Append("Pass, ");
                    }
                    else if (this.Channels[i].Tested && !this.Channels[i].Passed)
                    {
                        text.Append("Fail, ");
                    }
                    else
                    {
                        text.Append("Not Test Channel, ");
                    }
                }
                text.AppendLine();

                text.AppendLine("## Cs Resistance");
                ushort[] array = new ushort[this.Layout.CsEnd + 1 - this.Layout.CsStart];
                Array.Copy(this.Resistances, this.Layout.CsStart, array, 0, array.Length);
                
                text.AppendLine(string.Join(",", array));

                text.AppendLine();
                return text.ToString();
            }

            public override string FailureReport()
            {
                // Full report, as Report ignores its level.
                return Report(2);
            }
        }
    }
}
