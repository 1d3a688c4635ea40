/*
 * Runs a discovery scan on a touch device and passes only when every value of the four channel
 * groups (BC/CD, PT/CD, BC/CS, PT/CS) lies within its per-index bounds taken from the
 * PenDiscoveryTest thresholds. Evaluate gets the scan and compares array sizes for the BC/CD
 * group. It then calls CheckRange once per group, sharing one StringBuilder that collects the
 * out-of-range entries. The outcome, the scan text and that message go into a DiscoveryResult,
 * which keeps its own thresholds, carries the thresholds' file hash as a checksum and renders the
 * report text.
 */
using System;
using System.Text;
using Control;
using ChannelProfiles;
using CheckFramework;
using Capture;
using Hardware.Layouts;

namespace Device.Extended
{
    class DiscoveryTest : WorkerJob
    {
        PenDiscoveryTest thresholds;
        public DiscoveryTest(PenDiscoveryTest t)
            : base("Discovery Test")
        {
            thresholds = t;
        }
        public override WorkerJob.TestResult Evaluate(DeviceConnection t, IDeviceBridge u)
        {
            TouchDevice device = t as TouchDevice;
            ScanData data = device.ScanDiscovery(64);
            // A null scan fails the test with no scan text.
            if (data == null)
            {
                return new DiscoveryResult(device, this, false, null, "Scan result is Null");
            }

            // Only the BC/CD arrays are compared by length. CheckRange indexes data, low and high
            // up to low.Length, so each group's data and upper bounds must be at least as long as
            // its lower bounds.
            if (thresholds.BcCdMin().Length != data.BcCd().Length)
            {
                return new DiscoveryResult(device, this, false, data.ToText(), "Scan result and Thold size mismatch.");
            }

            var sb = new StringBuilder();

            bool res_BCCD = CheckRange(thresholds.BcCdMin(), thresholds.GetDefinition(), data.BcCd(), "BC/CD", sb);
            bool res_PTCD = CheckRange(thresholds.PtCdMin(), thresholds.PtCdMax(), data.PtCd(), "PT/CD", sb);
            bool res_BCCS = CheckRange(thresholds.BcCsMin(), thresholds.BcCsMax(), data.BcCs(), "BC/CS", sb);
            bool res_PTCS = CheckRange(thresholds.PtCsMin(), thresholds.PtCsMax(), data.PtCs(), "PT/CS", sb);
            // All four checks run even after one fails, so the message lists every failing group,
            // not just the first.
            bool res = res_BCCD && res_PTCD && res_BCCS && res_PTCS;

            // Trim drops the trailing space and TrimEnd the last comma, so "BC/CD:[0]5,
            // PT/CD:[2]40, " becomes "BC/CD:[0]5, PT/CD:[2]40". When all groups pass, the message
            // is empty.
            return new DiscoveryResult(device, this, res, data.ToText(), sb.ToString().Trim().TrimEnd(','));
        }
        /// <summary>
        /// Inclusive range check, so a value equal to a bound passes. Example: low {10,10}, high
        /// {20,20} and data {5,15} return false and append "BC/CD:[0]5, ". The log is written only
        /// on failure, in a second pass over the same indexes.
        /// </summary>
        bool CheckRange(ushort[] low, ushort[] high, ushort[] data, string debug, StringBuilder errorLog = null)
        {
            bool res;
            res = true;
            for (int i = 0; i < low.Length; i++)
            {
                if (data[i] < low[i] || data[i] > high[i])
                    res = false;
            }

            if (!res)
            {
                errorLog.AppendFormat("{0}:", debug);
                for (int i = 0; i < low.Length; i++)
                {
                    if (data[i] < low[i] || data[i] > high[i])
                        errorLog.AppendFormat("[{0}]{1}, ", i, data[i]); // 0-based
                }
            }
            return res;
        }

        public class DiscoveryResult : WorkerJob.TestResult
        {
            PenDiscoveryTest thresholds;
            public string Checksum()
            {
                return this.checksum;
            }

            private void Checksum(string value)
            {
                this.checksum = value;
            }

            string scanText;
            string message;
            string checksum;

            public DiscoveryResult(TouchDevice t, DiscoveryTest u, bool v, string w, string y)
                : base(u.Name(), t, v, TestCategory.Discovery, false, "")
            {
                // The result builds its own PenDiscoveryTest from the job's thresholds and stores
                // their FileHash as the checksum printed in the report.
                thresholds = new PenDiscoveryTest(u.thresholds);
                scanText = w;
                this.message = y;
                this.Checksum(u.thresholds.FileHash());
            }
            /// <summary>
            /// The parameter t is not used. The report is the name header, then Pass or Fail with
            /// the checksum, then the raw scan text.
            /// </summary>
            public override string BuildReport(int t)
            {
                StringBuilder u;
                u = new StringBuilder();
                u.AppendLine("# " + ((IReportItem.IResultInfo)this).Name());
                u.AppendLine(base.Passed() ? ("Pass(Checksum:" + this.Checksum() + ")") : ("Fail(Checksum:" + this.Checksum() + ")"));
                u.AppendLine("# Discovery Scan");
                u.AppendLine(scanText);
                u.AppendLine();
                return u.ToString();
            }
            public override string GetMessage()
            {
                return this.message + "\r\n";
            }
        }
    }
}
