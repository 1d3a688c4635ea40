/*
 * Runs a discovery scan on a touch device and checks it against per-channel threshold tables.
 * Execute switches the device to sensing and then measurement mode and fetches one scan. It checks
 * four value sets (BC/CD, PT/CD, BC/CS, PT/CS) against paired tables from the
 * DiscoveryThresholdTest given at construction. A failed mode switch, a null scan or a table size
 * mismatch ends the job early with a failed result and a fixed message. The nested result type
 * holds pass/fail, the scan text and the out-of-range list, and renders a report showing the
 * thresholds' file hash as a checksum.
 */
namespace Adapters
{
    using System;
    using System.Text;
    using App.Sync;
    using Capture;
    using ChannelProfiles;
    using CheckFramework;
    using Control;
    using ElectrodeChecks;

    class DiscoveryTest : WorkerJob
    {
        /// <summary>
        /// Threshold tables used by Execute; the nested result reads them again for the checksum
        /// shown in its report.
        /// </summary>
        DiscoveryThresholdTest Thold;
        public DiscoveryTest(DiscoveryThresholdTest thold) : base("Discovery Test")
        {
            Thold = thold;
            return;
        }

        public override WorkerJob.Result Execute(DeviceConnection dongle, IDeviceBridge device)
        {
            TouchDevice device2 = dongle as TouchDevice;
            Scan scan;
            try
            {
                ((DeviceConnection)device2).SetMode(dongle.GetModes().Sensing(), 100, 5);
            }
            catch
            {
                return new DiscoveryTestResult(device2, this, false, null, "Set device to Sensing mode fail");
            }
            try
            {
                ((DeviceConnection)device2).SetMode(dongle.GetModes().Measurement(), 100, 5);
            }
            catch
            {
                return new DiscoveryTestResult(device2, this, false, null, "Set device to Measurement mode fail");
            }
            scan = device2.GetScanResult(0x40);
            if (scan == null)
            {
                return new DiscoveryTestResult
                (device2
                , this
                , false
                , null
                , "Scan result is Null"
                );
            }
            // CheckRange indexes the scan arrays by the min table's length, so this length check
            // has to come before any range check; this failed result still carries the scan text.
            if (Thold.GetBcCdMinTable().Length != scan.GetBcCd().Length)
                return new DiscoveryTestResult(device2, this, false, scan.GetText(), "Scan result and Thold size mismatch.");


            // Shared by all four checks: a failing set appends its label and a colon, then
            // '[index]value, ' for each bad entry, with no separator between sets.
            StringBuilder errorMessage = new StringBuilder();

            bool BCminCD_Pass = CheckRange(Thold.GetBcCdMinTable(), Thold.Settings(), scan.GetBcCd(), "BC/CD", errorMessage);
            bool PTminCD_Pass = CheckRange(Thold.GetPtCdMinTable(), Thold.GetPtCdMaxTable(), scan.GetPtCd(), "PT/CD", errorMessage);
            bool BCminCS_Pass = CheckRange(Thold.GetBcCsMinTable(), Thold.GetBcCsMaxTable(), scan.GetBcCs(), "BC/CS", errorMessage);
            bool PTminCS_Pass = CheckRange(Thold.GetPtCsMinTable(), Thold.GetPtCsMaxTable(), scan.GetPtCs(), "PT/CS", errorMessage);
            // The four checks are evaluated into separate variables first, so every failing set is
            // listed even after an earlier one fails.
            bool checkResult =
                BCminCD_Pass &&
                PTminCD_Pass &&
                BCminCS_Pass &&
                PTminCS_Pass;
            // Trim drops the trailing space and TrimEnd the last comma, so 'BC/CD:[3]120,
            // PT/CS:[0]5, ' becomes 'BC/CD:[3]120, PT/CS:[0]5'; a full pass gives an empty string.
            return new DiscoveryTestResult(device2, this, checkResult, scan.GetText(), errorMessage.ToString().Trim().TrimEnd(','));
        }

        /// <summary>
        /// Bounds are inclusive. The first pass only decides the result and the second runs only on
        /// failure to list the bad entries, e.g. min {10,10}, max {50,50}, values {5,20} returns
        /// false and appends 'label:[0]5, '.
        /// </summary>
        private bool CheckRange(ushort[] min, ushort[] max, ushort[] values, string label, StringBuilder errors = null)
        {
            bool pass = true;
            for (int i = 0; i < min.Length; ++i)
            {
                if (values[i] < min[i] || values[i] > max[i])
                {
                    pass = false;
                }
            }

            if (!pass)
            {
                errors.AppendFormat("{0}:", label);
                for (int j = 0; j < min.Length; ++j)
                {
                    if (values[j] < min[j] || values[j] > max[j])
                    {
                        errors.AppendFormat("[{0}]{1}, ", j, values[j]);

                    }
                    
                }
            }

            return pass;

        }

        public class DiscoveryTestResult : WorkerJob.Result
        {
            DiscoveryThresholdTest Thold;
            string Scan;
            string Comment;
            string reason;

            public string GetReason()
            {
                return reason;
            }

            private void SetReason(string value)
            {
                reason = value;
            }

            /// <summary>
            /// Reason is set to the thresholds' file hash, which BuildReport prints as the checksum
            /// whether the job passed or failed.
            /// </summary>
            public DiscoveryTestResult(TouchDevice device, DiscoveryTest project, bool check, string scan, string comment) : base(project.GetName(), device, check, TestCategory.Message, false, "")
            {
                Thold = new DiscoveryThresholdTest(project.Thold);
                Scan = scan;
                Comment = comment;
                SetReason(project.Thold.GetFileHash());
            }

            /// <summary>
            /// For failures before a scan exists Scan is null, and AppendLine then adds only a line
            /// break under the scan heading.
            /// </summary>
            public override string BuildReport(int length)
            {
		        StringBuilder stringBuilder = new StringBuilder();
		        stringBuilder.AppendLine("# " + ((IReportItem.IResultInfo)this).GetTitle());
		        stringBuilder.AppendLine(base.IsPassed() ? ("Pass(Checksum:" + this.GetReason() + ")") : ("Fail(Checksum:" + this.GetReason() + ")"));
		        stringBuilder.AppendLine("# Discovery Scan");
		        stringBuilder.AppendLine(Scan);
		        stringBuilder.AppendLine();
		        return stringBuilder.ToString();
            }

            public override string GetSummaryLine()
            {
                return Comment + "\r\n";
            }
        }
    }
}
