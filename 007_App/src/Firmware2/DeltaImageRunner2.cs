/*
 * Runs the delta image check. It clamps the mode to 0–3, switches the device to a packet kind
 * derived from the mode, and sends a PacketShort filled from the limits. It then reads back a
 * DeltaData block and compares its fields with the same limits. The device is put in measurement
 * mode (device.EnterMode) before the exchange, and device.RestorePreviousMode(100, 5) is called after it.
 * DeltaResult keeps the raw DeltaData for the report.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using App.Merging;
using ImageChecks.Short;
using App.Sweep;
using System.Windows.Forms;
using App.ParameterLinks;
using ConfigFiles;
using DeviceAccess;
using Inspection.Tests;
using C;

namespace Firmware2
{
    class DeltaImageRunner2 : IMapView
    {
        private int nMode = 0;
        DeltaImageCheck2 nThreshold = null;

        /// <summary>
        /// Out-of-range modes are clamped: -2 becomes 0 and 7 becomes 3.
        /// </summary>
        public DeltaImageRunner2(int nMode, DeltaImageCheck2 nlimit)
            : base("Delta image check")
        {
            if (nMode < 0)
                nMode = 0;
            else if (nMode > 3)
                nMode = 3;

            this.nMode = nMode;
            this.nThreshold = nlimit;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {
            Acquisition device = test as Acquisition;
            Stopwatch t = new Stopwatch();
			t.Restart();

            device.EnterMode(device.Modes().MeasurementMode(),100,5);

            // The packet kind is 0x10 plus the mode, so mode 2 gives 0x12.
            device.SetReportKind((PacketKind)(0x10 + nMode));

            PacketShort p = new PacketShort();
            // The packet fields carry the same thresholds that Execute compares against below.
            p.Value0 = nThreshold.GetStrategy();
            p.Value1 = 0x40;
            p.Target0 = nThreshold.GetUpperThreshold();
			p.Target1 = nThreshold.GetLowerThreshold();
            p.Target2 = nThreshold.GetUpperSlope();
            p.Target3 = nThreshold.GetLowerSlope();
            p.Target4 = nThreshold.GetUpperRange();
            p.Target5 = nThreshold.GetLowerRange();
            p.Target6 = nThreshold.GetFourthStep();
            p.Target7 = nThreshold.GetFifthStep();
            device.TestCommands().RunDeltaTest(p);
            bool pass;
            DeltaData result;
            // Skips the 4-byte header and fills DeltaData from the bytes after it; the reply size
            // is 4 plus the struct's marshalled size.
            StructMarshaller.A<DeltaData>(device.TestCommands().ReadAnswer(out pass, 4 + Marshal.SizeOf(typeof(DeltaData))), 4, out result);
            // pass starts as the read flag and is cleared by any failed comparison below.
			// Each pair fails when an upper bound is exceeded or a lower bound is undercut; for
			// example, eqg above GetUpperThreshold() fails.
			if (result.DeltaMaxLeft > nThreshold.GetUpperThreshold() || result.DeltaMinLeft < nThreshold.GetLowerThreshold())
                pass = false;
            if (result.DeltaMaxInner > nThreshold.GetUpperSlope() || result.DeltaMinInner < nThreshold.GetLowerSlope())
                pass = false;
            if (result.DeltaMaxRight > nThreshold.GetUpperRange() || result.DeltaMinRight < nThreshold.GetLowerRange())
                pass = false;
            if (result.ProcessedMaxLeft > nThreshold.GetFirstStep() || result.ProcessedMaxRight > nThreshold.GetThirdStep() || result.ProcessedMaxInner  > nThreshold.GetSecondStep())
                pass = false;
			// A group fails only when its value and its count both exceed their limits at the same
			// time.
			if (((result.ProcessedMaxLeft > nThreshold.GetFourthStep()) && (result.MinCountLeft   > nThreshold.GetFirstMargin())) ||
				((result.ProcessedMaxRight > nThreshold.GetSixthStep()) && (result.MinCountRight > nThreshold.GetThirdMargin())) ||
				((result.ProcessedMaxInner > nThreshold.GetFifthStep()) && (result.MinCountInner > nThreshold.GetSecondMargin())) )
                pass = false;

			t.Stop ();
            DeltaResult outcome = new DeltaResult (device, this, pass, result);
            device.RestorePreviousMode (100, 5);
            return outcome;

        }

        public class DeltaResult : IMapView.TestOutcome
        {
            private DeltaData nData;
            public DeltaImageCheck2 limits;

            public DeltaResult(Acquisition device, DeltaImageRunner2 check, bool passed, DeltaData delta)
                : base(check.GetName(), device, passed, TestKinds.General, false, "")
            {
                nData = delta;
                limits = check.nThreshold;
            }
            public override string ToReport(int level)
            {
                // Level 2 returns DeltaData's own text; any other level returns the one-line
                // summary.
                if (level == 2)
                    return nData.ToString();
                else
                {
					return "" + string.Format(" Delta(L/In/R): ({0}, {1}), ({2}, {3}), ({4}, {5})",
							nData.DeltaMaxLeft, nData.DeltaMinLeft, nData.DeltaMaxInner, nData.DeltaMinInner, nData.DeltaMaxRight, nData.DeltaMinRight) +
						   string.Format("; Proc Max(L/In/R): ({0}, {1}, {2})", nData.ProcessedMaxLeft, nData.ProcessedMaxInner, nData.ProcessedMaxRight) +
						   string.Format("; MinCnt(L/In/R): ({0}, {1}, {2})", nData.MinCountLeft, nData.MinCountInner, nData.MinCountRight);
                }

            }

            public override string GetFailureDetails()
            {
                return this.ToReport(2);
            }

            public DeltaData Data()
            {
                return nData;
            }
        }
    }
}
