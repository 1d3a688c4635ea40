/*
 * Runs a short test on the CD channels only. It starts the shared short measurement with a CS
 * threshold of zero, reads the full CD-plus-CS report and keeps only the CD part. Channels in the
 * layout's CD span are marked tested and pass when their value is at least the threshold from
 * Settings(). The layout is stored on the job and given to the result, which reports each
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
    class CdShortTest : WorkerJob
    {
        private Checks3.CdShortTest2 settings;
        /// <summary>
        /// Refreshed from the device on each Evaluate and handed to the result.
        /// </summary>
        private ChannelRange layout;

        public CdShortTest(Checks3.CdShortTest2 shortSettings)
            : base("CD short test")
        {
            this.settings = shortSettings;
        }

        public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;

            this.layout = device.Layout();

            int cdStart = this.layout.CdStart;
            int cdEnd = this.layout.CdEnd;
            int cdCount = this.layout.CdCount;
            int csCount = this.layout.CsCount;

            ushort[] resistances = new ushort[cdCount];
            ushort[] raw = new ushort[cdCount + csCount];
            ChannelState[] states = new ChannelState[cdCount];

            // All channels start untested; only the CD span is set to tested after the read.
            for (int y = 0; y < cdCount; y++)
            {
                states[y].Tested = false;
            }

            // The settings are cast to Checks3.CdCsShortTest to read Settings(), which is the CD
            // threshold; zero is passed for the CS side.
            if (device.Commands().StartShort(((Checks3.CdCsShortTest)this.settings).Settings(), 0))
            {
                bool passed;
                // The report still carries both channel sets, so its size is 4 + (cdCount +
                // csCount) * 2 bytes.
                byte[] response = device.Commands().ReadReport(out passed, 4 + (cdCount + csCount) * 2);

                // After the 4-byte header, the first cdCount values are the CD readings; the CS
                // values are left in raw and not used.
                Buffer.BlockCopy(response, 4, raw, 0, raw.Length * 2);
                Buffer.BlockCopy(raw, 0, resistances, 0, resistances.Length * 2);

                for (int y = cdStart; y <= cdEnd; y++)
                {
                    states[y].Tested = true;
                    // Passes at or above the threshold; with a threshold of 50, a reading of 49
                    // fails.
                    states[y].Passed = resistances[y] >= ((Checks3.CdCsShortTest)this.settings).Settings();
                    // passed starts from the read flag returned by ReadReport.
                    passed &= states[y].Passed;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new CdShortResult(device, this.layout, this, passed, states, resistances);
            }

            // Returned when StartShort reports failure.
            return null;
        }

        public class CdShortResult : WorkerJob.InspectionResult
        {
            public Checks3.CdShortTest2 Thresholds;
            public ChannelRange Layout;
            public ushort[] Resistances;
            public ChannelState[] Channels;

            public CdShortResult(PenDevice device, ChannelRange channelLayout, CdShortTest test, bool passed, ChannelState[] states, ushort[] resistances)
                : base(test.Name(), device, passed, TestCategory.Status, false, "")
            {
                this.Layout = channelLayout;
                this.Thresholds = test.settings;
                this.Channels = states;
                this.Resistances = resistances;
            }

            /// <summary>
            /// level is not read; the text gives each CD channel's status, then the values from
            /// CdStart to CdEnd.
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

                text.AppendLine("## Cd Resistance");
                ushort[] array = new ushort[this.Layout.CdEnd + 1 - this.Layout.CdStart];
                Array.Copy(this.Resistances, this.Layout.CdStart, array, 0, array.Length);

                text.AppendLine(string.Join(",", array));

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
