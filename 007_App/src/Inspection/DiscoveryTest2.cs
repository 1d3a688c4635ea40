/*
 * Runs a discovery scan on a pen device and checks four per-index arrays from it against minimum
 * and maximum arrays held by a DiscoveryTest. Evaluate first makes two calls on the connection and
 * turns any exception from them into a failing result. It then scans, checks and wraps the outcome
 * in a DiscoveryResult carrying the scan text, a message naming out-of-range indices, and the
 * thresholds' FileHash as its checksum.
 */
using Control;
using ChannelProfiles;
using CheckFramework;
using System;
using System.Text;
namespace Inspection
{
    internal class DiscoveryTest2 : WorkerJob
    {
        public class DiscoveryResult : InspectionResult
        {
            private DiscoveryTest thresholdsCopy;

            private string scanData;

            private string message;

            private string checksum;

            public string Checksum()
            {
                return this.checksum;
            }

            private void SetChecksum(string value)
            {
                this.checksum = value;
            }

            /// <summary>
            /// Builds a new DiscoveryTest from the test's thresholds to keep with the result, and
            /// takes the checksum from their FileHash.
            /// </summary>
            public DiscoveryResult(PenDevice device, DiscoveryTest2 test, bool passed, string scan, string text) : base(test.A(), (device as PenDevice), passed, global::Capture.TestCategory.a, false, "")
            {
                this.thresholdsCopy = new DiscoveryTest(test.thresholds);
                this.scanData = scan;
                this.message = text;
                SetChecksum(test.thresholds.FileHash);
            }

            /// <summary>
            /// Report text: the result header, Pass or Fail with the checksum, then the scan text
            /// under its own heading.
            /// </summary>
            public override string A(int n)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("# " + ((global::Capture.IReportItem.IResultInfo)this).c());
                stringBuilder.AppendLine(base.c() ? ("Pass(Checksum:" + this.Checksum() + ")") : ("Fail(Checksum:" + this.Checksum() + ")"));
                stringBuilder.AppendLine("# Discovery Scan");
                stringBuilder.AppendLine(this.scanData);
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }

            public override string C()
            {
                return this.message + "\r\n";
            }
        }

		private DiscoveryTest thresholds;

		public DiscoveryTest2(DiscoveryTest thresholds) : base("Discovery Test")
		{
			this.thresholds = thresholds;
		}

		public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
		{
			PenDevice device = connection as PenDevice;
			try
			{
				((DeviceConnection)device).A(connection.aR().a(), 100, 5);
			}
			catch
			{
				return new DiscoveryResult(device, this, passed: false, null, "Set device to Sensing mode fail");
			}
			try
			{
				((DeviceConnection)device).A(connection.aR().f(), 100, 5);
			}
			catch
			{
				return new DiscoveryResult(device, this, passed: false, null, "Set device to Measurement mode fail");
			}
			// A null scan fails with no scan text, while a length mismatch still keeps the scan
			// text for the report.
			global::Datasets.DiscoveryResult scan = device.E(64);
			if (scan == null)
			{
				return new DiscoveryResult(device, this, passed: false, null, "Scan result is Null");
			}
			// Only the black-cell density pair is length-checked. CheckRange indexes values and
			// maximum by minimum's length, so each pair is expected to match it.
			if (this.thresholds.BlackCellDensityMin.Length != scan.a().Length)
			{
				return new DiscoveryResult(device, this, passed: false, scan.A(), "Scan result and Thold size mismatch.");
			}
			StringBuilder stringBuilder = new StringBuilder();
			// Each check runs in its own statement, so all four run and the message lists every
			// failing group, not just the first.
			bool bcCd = this.CheckRange(this.thresholds.BlackCellDensityMin, this.thresholds.BlackCellDensityMax, scan.a(), "BC/CD", stringBuilder);
			bool ptCd = this.CheckRange(this.thresholds.PenTipDensityMin, this.thresholds.PenTipDensityMax, scan.B(), "PT/CD", stringBuilder);
			bool bcCs = this.CheckRange(this.thresholds.BlackCellSizeMin, this.thresholds.BlackCellSizeMax, scan.b(), "BC/CS", stringBuilder);
			bool ptCs = this.CheckRange(this.thresholds.PenTipSizeMin, this.thresholds.PenTipSizeMax, scan.C(), "PT/CS", stringBuilder);
			bool passed = bcCd && ptCd && bcCs && ptCs;
			// Trimming removes the final separator: "BC/CD:[3]120, PT/CS:[0]9, " becomes
			// "BC/CD:[3]120, PT/CS:[0]9".
			return new DiscoveryResult(device, this, passed, scan.A(), stringBuilder.ToString().Trim().TrimEnd(','));
		}

		/// <summary>
		/// Bounds are inclusive. A first pass decides the outcome; only on failure is the label
		/// written and a second pass lists each offending index with its value, so report is
		/// dereferenced only then.
		/// </summary>
		private bool CheckRange(ushort[] minimum, ushort[] maximum, ushort[] values, string label, StringBuilder report = null)
		{
			bool result = true;
			for (int i = 0; i < minimum.Length; i++)
			{
				if (values[i] < minimum[i] || values[i] > maximum[i])
				{
					result = false;
				}
			}
			if (!result)
			{
				report.AppendFormat("{0}:", label);
				for (int i = 0; i < minimum.Length; i++)
				{
					if (values[i] < minimum[i] || values[i] > maximum[i])
					{
						report.AppendFormat("[{0}]{1}, ", i, values[i]);
					}
				}
			}
			return result;
		}
	}
}
