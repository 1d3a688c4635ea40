/*
 * Runs a delta image check. It puts the device into test mode, selects one of four operating
 * modes, sends a record of limits from the test case and reads back a statistics block. The result
 * fails when the read flag is false or when any left, inner or right statistic crosses its limit.
 * The device leaves test mode after the result is built, and DeltaResult keeps the statistics and
 * the test case for reporting.
 */
using Checks;
using CheckFramework;
using Datasets;
using Capture;
using Control;
using ChannelProfiles;
using App.FlashImage;

namespace Inspection
{
    class DeltaImageTest : WorkerJob
    {
        /// <summary>
        /// Always 0 to 3 after the constructor's clamp.
        /// </summary>
        private int mode;
        private DeltaImageTestCase testCase;

        public DeltaImageTest(int deltaMode, DeltaImageTestCase deltaCase)
            : base("Delta image check")
        {
            // Out-of-range modes are clamped, not rejected: -2 becomes 0 and 7 becomes 3.
            if (deltaMode < 0) deltaMode = 0;
            if (deltaMode > 3) deltaMode = 3;

            mode = deltaMode;
            testCase = deltaCase;
        }

        public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;

            device.EnterMode(device.Config().TestMode(), 100, 5);
            // The clamped mode selects operating modes 16 to 19; mode 2 gives 18.
            device.SetOperatingMode((OperatingMode)(16 + mode));

            // The record sent to the device takes its fields from the test case's limits, with
            // Sequence fixed at 64.
            MotionRecord record = new MotionRecord();
            record.Frame = testCase.Settings();
            record.Sequence = 64;
            record.OffsetX = testCase.UpperLimit();
            record.OffsetY = testCase.LowerLimit();
            record.AccelX = testCase.UpperTolerance();
            record.AccelY = testCase.LowerTolerance();
            record.VelocityX = testCase.UpperEdgeLimit();
            record.VelocityY = testCase.LowerEdgeLimit();
            record.JerkX = testCase.LowerOuterBand();
            record.JerkY = testCase.UpperCornerBand();

            device.Commands().SendDeltaSettings(record);

            bool passed;
            bool readOk;
            DeltaStatistics statistics;
            // Reads 4 header bytes plus the size of DeltaStatistics, then unpacks the struct
            // starting at offset 4.
            BufferHelper.ToStruct<DeltaStatistics>(device.Commands().ReadReport(out readOk, 4 + System.Runtime.InteropServices.Marshal.SizeOf(typeof(DeltaStatistics))), 4, out statistics);
            // The read flag sets the starting result; the checks below can only turn it to a fail.
            passed = readOk;

            // Any of three groups fails the test: a region's max above its upper limit or min
            // below its lower limit; a region's processed max above its band limit; or a region's
            // processed max above a second band while its min count is above a span limit.
            if (((statistics.LeftMax > testCase.UpperLimit() || statistics.LeftMin < testCase.LowerLimit())) || ((statistics.InnerMax > testCase.UpperTolerance() || statistics.InnerMin < testCase.LowerTolerance())) || ((statistics.RightMax > testCase.UpperEdgeLimit() || statistics.RightMin < testCase.LowerEdgeLimit()))
                || statistics.ProcMaxLeft > testCase.UpperInnerBand() || statistics.ProcMaxRight > testCase.UpperOuterBand() || statistics.ProcMaxInner > testCase.LowerInnerBand()
                || ((statistics.ProcMaxLeft > testCase.LowerOuterBand() && statistics.MinCountLeft > testCase.UpperSpan()) || (statistics.ProcMaxRight > testCase.LowerCornerBand() && statistics.MinCountRight > testCase.SpanWidth()) || (statistics.ProcMaxInner > testCase.UpperCornerBand() && statistics.MinCountInner > testCase.LowerSpan())))
            {
                passed = false;
            }

            // The result is built first, then the device leaves test mode before the result is
            // returned.
            DeltaResult result = new DeltaResult(device, this, passed, statistics);
            ((DeviceConnection)device).LeaveMode(100, 5);
            return result;
        }

        public class DeltaResult : WorkerJob.InspectionResult
        {
            private DeltaStatistics statistics;
            /// <summary>
            /// The test case this result was judged against.
            /// </summary>
            public DeltaImageTestCase limits;

            public DeltaResult(PenDevice device, DeltaImageTest test, bool passed, DeltaStatistics deltas)
                : base(test.Name(), device, passed, TestCategory.Status, false, "")
            {
                this.statistics = deltas;
                this.limits = test.testCase;
            }

            /// <summary>
            /// Level 2 gives the statistics' own text. Any other level gives one line with max and
            /// min per region, processed maxima and min counts.
            /// </summary>
            public override string Report(int level)
            {
                if (level == 2)
                {
                    return this.statistics.ToString();
                }
                else
                {
                    return "" + string.Format(" Delta(L/In/R): ({0}, {1}), ({2}, {3}), ({4}, {5})",
                        this.statistics.LeftMax, this.statistics.LeftMin, this.statistics.InnerMax, this.statistics.InnerMin, this.statistics.RightMax, this.statistics.RightMin) + string.Format("; Proc Max(L/In/R): ({0}, {1}, {2})",
                        this.statistics.ProcMaxLeft, this.statistics.ProcMaxInner, this.statistics.ProcMaxRight) + string.Format("; MinCnt(L/In/R): ({0}, {1}, {2})",
                        this.statistics.MinCountLeft, this.statistics.MinCountInner, this.statistics.MinCountRight);
                }
            }

            public override string FailureReport()
            {
                // The full statistics text.
                return Report(2);
            }

            public DeltaStatistics GetDeltas()
            {
                return this.statistics;
            }
        }
    }
}
